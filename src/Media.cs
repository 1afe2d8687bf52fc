using Newtonsoft.Json;

/// <summary>
/// An uploaded media file; only its url is used.
/// </summary>
[System.Serializable]
public class Media
{
    public string url;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Media fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Media>(json);
    }
}
