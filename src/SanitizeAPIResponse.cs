/*
 * Unwraps wrapped JSON API responses. sanitizePlural and sanitizeSingle parse a response into a
 * StrapiPlural or StrapiSingle, take its data member and re-serialize only that with
 * Newtonsoft.Json. Callers can then deserialize the inner payload into their own type. sanitize
 * reads the public attributes field of a StrapiSingle by reflection and turns it into a QuestEvent
 * through a serialize-then-deserialize round trip. The class holds no state, so one instance can
 * serve many calls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class SanitizeAPIResponse
{
    public SanitizeAPIResponse() { }

    /// <summary>
    /// Take in a json string, parses it, and return the data
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public string sanitizePlural(string response)
    {
        StrapiPlural responseJSON = StrapiPlural.fromJSON(response);
        object val = responseJSON.data;
        Debug.Log("data " + val);
        // When data is null, SerializeObject returns the text "null", and that is what the caller
        // then parses.
        String dataString = Newtonsoft.Json.JsonConvert.SerializeObject(val);
        Debug.Log("dataString " + dataString);
        return dataString;
    }

    /// <summary>
    /// Take in a json string, parses it, and return the data from single StrapiPlural
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public string sanitizeSingle(string response)
    {
        StrapiSingle responseJSON = StrapiSingle.fromJSON(response);
        object val = responseJSON.data;
        Debug.Log("data " + val);
        String dataString = Newtonsoft.Json.JsonConvert.SerializeObject(val);
        Debug.Log("dataString " + dataString);
        return dataString;
    }

    public QuestEvent sanitize<T>(StrapiSingle single, T type)
    {
        Debug.Log("single " + single.toJSON());
        Debug.Log("single object " + single);
        Debug.Log("single Type " + single.GetType());
        FieldInfo[] propertyInfos = single.GetType().GetFields();
        Debug.Log("property count " + propertyInfos.Length);
        for (int i = 0; i < propertyInfos.Length; i++)
        {
            if (propertyInfos[i].IsSpecialName)
            {
                Console.WriteLine("The field {0} has a SpecialName attribute.", propertyInfos[i].Name);
            }
        }
        // GetField finds only a public field named exactly attributes, so StrapiSingle must
        // declare one for GetValue below to work.
        FieldInfo attributes = single.GetType().GetField("attributes");
        Debug.Log("attributes variable " + attributes);
        var value = attributes.GetValue(single);
        Debug.Log("attributes value " + value);
        String attributesString = JsonConvert.SerializeObject(value);
        Debug.Log("attributesString " + attributesString);
        // The JSON round trip converts whatever object attributes holds into a QuestEvent by
        // matching JSON member names; unmatched names are ignored by default.
        QuestEvent singleType = JsonConvert.DeserializeObject<QuestEvent>(attributesString);
        Debug.Log("singleType deserialized " + singleType);
        return singleType;
    }

    /// <summary>
    /// Writes a public property by name and returns false, without throwing, when the property is
    /// missing or has no setter.
    /// </summary>
    bool TrySetProperty(object obj, string property, object value)
    {
        var prop = obj.GetType().GetProperty(property);
        if (prop != null && prop.CanWrite)
        {
            prop.SetValue(obj, value, null);
            return true;
        }
        return false;
    }
    // Convert the class to json string
    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    // Convert a json string back to a StrapiAttributess collection
    public static List<StrapiSingle> fromJSON(string json)
    {
        // Parses a JSON array into StrapiSingle items; it does not rebuild a SanitizeAPIResponse.
        return JsonConvert.DeserializeObject<List<StrapiSingle>>(json);
    }
}
