/*
 * Values a non-equippable card applies, with its crystal cost and a battle use limit.
 */
using Newtonsoft.Json;


[System.Serializable]
public class NonEquippableModifier
{
    public int value;
    public int opposingValue;
    public int battleUses;
    public CrystalCost crystalCost;

    /// <summary>
    /// Unlike EquippableModifier nothing is validated; opposingValue and battleUses are -1 when
    /// omitted, and PlayerCard.getInstance copies battleUses into battleUsesRemaining.
    /// </summary>
    public NonEquippableModifier(int value, CrystalCost crystalCost, int opposingValue = -1, int battleUses = -1)
    {
        this.value = value;
        this.crystalCost = crystalCost;
        this.opposingValue = opposingValue;
        this.battleUses = battleUses;
    }

    /// <summary>
    /// A null cost counts as 0; otherwise all crystal amounts are summed.
    /// </summary>
    public int getTotalCrystalCost()
    {
        int crystalCost = 0;

        if (this.crystalCost != null)
        {
            crystalCost = this.crystalCost.GetTotalCost();
        }

        return crystalCost;
    }
    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static NonEquippableModifier fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<NonEquippableModifier>(json);
    }
}
