using Newtonsoft.Json;

/// <summary>
/// The { "data": [ ... ] } wrapper of a list response.
/// </summary>
[System.Serializable]
public class StrapiPlural
{
    public object data;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static StrapiPlural fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<StrapiPlural>(json);
    }
}
