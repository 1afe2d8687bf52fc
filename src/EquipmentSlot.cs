/*
 * Links one card id to a slot type, with JSON conversion.
 */
using Newtonsoft.Json;
using System;

[System.Serializable]
public class EquipmentSlot
{
    public string cardId;
    public EquippableSlotType type;

    public EquipmentSlot(string cardId, EquippableSlotType type)
    {
        // Only cardId is checked; a null cardId throws before any field is set.
        if (cardId == null)
        {
            throw new Exception("Card Id and Type cannot be null");
        }

        this.cardId = cardId;
        this.type = type;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static EquipmentSlot fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<EquipmentSlot>(json);
    }
}
