using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// A trap encounter; traps holds the ids of the trap cards.
/// </summary>
[System.Serializable]
public class TrapRoom
{
    public List<IDValue> traps;
    public Media backgroundImage;
    public string lootRoomType;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static TrapRoom fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<TrapRoom>(json);
    }
}
