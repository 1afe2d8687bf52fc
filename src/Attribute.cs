/*
 * An id and name pair with Json.NET conversion. The constructor rejects a null name, and because
 * it is the only constructor, fromJSON also runs through it and fails on JSON that has no name.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class Attribute
{
    public string id;
    public string name;

    public Attribute(string id, string name)
    {
        if(name == null)
        {
            throw new Exception("name cannot be null");
        }
        this.name = name;
        this.id = id;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public static Attribute fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Attribute>(json);
    }
}
