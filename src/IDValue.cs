/*
 * An object holding only an id, used for the card list in Loot and the monster hand in
 * MonsterRoom.
 */
using Newtonsoft.Json;

[System.Serializable]
public class IDValue
{
    public string id;

    public IDValue()
    { 

    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static IDValue fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<IDValue>(json);
    }
}
