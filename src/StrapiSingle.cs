using Newtonsoft.Json;

/// <summary>
/// The { "data": ... } wrapper of a single entry, both in responses and in request bodies.
/// </summary>
[System.Serializable]
public class StrapiSingle
{
    public object data;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static StrapiSingle fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<StrapiSingle>(json);
    }
}
