/// <summary>
/// Integer weights per rarity for one room type, plus boss rarities and an override-loot weight.
/// </summary>
[System.Serializable]
public class LootRoomType
{
    public string roomType;
    public int common;
    public int uncommon;
    public int rare;
    public int legendary;
    public int overrideLoot;
    //boss loot
    public int commonBoss;
    public int uncommonBoss;
    public int rareBoss;
    public int legendaryBoss;

    public LootRoomType()
    {
    }
}
