using Newtonsoft.Json;

/// <summary>
/// One special ability of a card; a trap card's first ability decides what its trap room asks.
/// </summary>
[System.Serializable]
public class SpecialAbility
{
    public SpecialAbilityTypes type;

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static SpecialAbility fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<SpecialAbility>(json);
    }
}
