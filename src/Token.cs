/*
 * Holds an int amount that is read from and written to JSON; a missing amount key reads as 0.
 */
using Newtonsoft.Json;

[System.Serializable]
public class Token
{
    public int amount;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Token fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Token>(json);
    }
}
