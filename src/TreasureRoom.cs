using Newtonsoft.Json;

/// <summary>
/// A treasure encounter. lootOverride and lootRoomType serve LootSelection as in MonsterRoom;
/// randomLoot is the loot drawn for this visit, set at run time.
/// </summary>
[System.Serializable]
public class TreasureRoom
{
    public Loot lootOverride;
    public Media backgroundImage;
    public string lootRoomType;
    public Loot randomLoot;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static TreasureRoom fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<TreasureRoom>(json);
    }
}
