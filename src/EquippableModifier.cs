/*
 * Values an equippable card applies, its crystal cost and the slot types it fits, plus use and
 * capacity limits.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EquippableModifier
{
    public int value;
    public int opposingValue;
    public int dungeonUses;
    public CrystalCost crystalCost;
    public int capacity;
    public List<EquippableSlotType> equippableSlotTypes;

    /// <summary>
    /// opposingValue, dungeonUses and capacity are -1 when not passed; PlayerCard.getInstance
    /// copies dungeonUses into dungeonUsesRemaining, so -1 reaches player cards too. Only the slot
    /// type list must be non-null; crystalCost may be null.
    /// </summary>
    public EquippableModifier(int value, CrystalCost crystalCost, List<EquippableSlotType> equippableSlotTypes, int opposingValue = -1, int dungeonUses = -1, int capacity = -1)
    {
        if (equippableSlotTypes == null)
        {
            throw new Exception("Equippable Slot Types cannot be null");
        }

        this.value = value;
        this.crystalCost = crystalCost;
        this.equippableSlotTypes = equippableSlotTypes;
        this.opposingValue = opposingValue;
        this.dungeonUses = dungeonUses;
        this.capacity = capacity;
    }

    /// <summary>
    /// A null crystal cost counts as 0; otherwise the amounts of all its crystals are summed.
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

    public static EquippableModifier fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<EquippableModifier>(json);
    }
}
