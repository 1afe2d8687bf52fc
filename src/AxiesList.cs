/*
 * Wraps an AxiesResult under the key axies for Json.NET conversion and for posting as a JObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[Serializable]
public class AxiesList
{
    public AxiesResult axies;

    public AxiesList(AxiesResult axies)
    {
        this.axies = axies;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public static AxiesList fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<AxiesList>(json);
    }
    public static List<AxiesList> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<AxiesList>>(json);
    }

    public object toPostable()
    {

        // Serializing and parsing back yields a JObject copy whose properties can be removed; only
        // a top-level id is dropped, and the ?. skips the removal when none exists.
        JObject jsonObject = (JObject) JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
        jsonObject.Property("id")?.Remove();
        return jsonObject;
    }
}
