/// <summary>
/// Loot type weights for one rarity; LootSelection reads only card and crystal.
/// </summary>
[System.Serializable]
public class LootTypeBreakdown
{
    public string rarity;
    public int card;
    public int token;
    public int cosmetic;
    public int relic;
    public int crystal;

    public LootTypeBreakdown()
    {
    }
}
