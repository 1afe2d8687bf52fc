/*
 * Holds a total count and a list of IDValue results, with Json.NET conversion to and from one
 * object or a list, plus a JObject form for posting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sirenix.Serialization;

[Serializable]
public class AxiesResult
{
    public int total;
    public List<IDValue> results;

    public AxiesResult(int total, List<IDValue> results)
    {
        this.total = total;
        this.results = results;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public static AxiesResult fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<AxiesResult>(json);
    }
    public static List<AxiesResult> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<AxiesResult>>(json);
    }
    public object toPostable()
    {

        // Round-trips through JSON text into a JObject; a top-level id property is removed if
        // present, while any nested inside results are left as they are.
        JObject jsonObject = (JObject) JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
        jsonObject.Property("id")?.Remove();
        return jsonObject;
    }
}
