/*
 * An id and name pair, read from and written to JSON with Newtonsoft.Json.
 */
using Newtonsoft.Json;

[System.Serializable]
public class Taxonomy
{
    public string id;
    public string name;

    /// <summary>
    /// As the only constructor, this is the one fromJSON fills, matching parameter names to JSON
    /// keys.
    /// </summary>
    public Taxonomy(string id, string name)
    {
        this.id = id;
        this.name = name;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Taxonomy fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Taxonomy>(json);
    }
}
