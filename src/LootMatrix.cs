using System.Collections.Generic;

/// <summary>
/// Groups loot by rarity and type so selection can look up every candidate for a combination.
/// </summary>
public class LootMatrix 
{
    // Hash Table where key is rarity concatenated with type, and value is array of loot with that combination
    public Dictionary<string, List<Loot>> matrix = new Dictionary<string, List<Loot>>();

    public LootMatrix()
    {

    }

    public void addLoot(Loot loot)
    {
        // The key is the enum names joined with no separator, and LootSelection builds keys the
        // same way from rarity and type strings; both sides must spell and case them the same.
        string rarityTypeKeyName = loot.rarity.ToString() + loot.type.ToString();
        if (matrix.ContainsKey(rarityTypeKeyName))
        {
            matrix[rarityTypeKeyName].Add(loot);
        }
        else 
        {
            List<Loot> newLootList = new List<Loot>();
            newLootList.Add(loot);
            matrix[rarityTypeKeyName] = newLootList;
        }
    }

}
