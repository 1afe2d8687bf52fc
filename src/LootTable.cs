/// <summary>
/// Rarity weights per room type and type weights per rarity, read by LootSelection.
/// </summary>
[System.Serializable]
public class LootTable
{
    public LootRoomType[] lootRoomTypes;
    public LootTypeBreakdown[] lootTypeBreakdowns;

    public LootTable()
    {
    }
}
