using Newtonsoft.Json;

/// <summary>
/// One action the player took in a room, with the crystals it cost.
/// </summary>
[System.Serializable]
public class PlayerAction
{
    public ActionType type;
    public string playerCardId;
    public Crystal crystal;

    public PlayerAction(ActionType type, string playerCardId, Crystal crystal)
    {
        this.type = type;
        this.playerCardId = playerCardId;
        this.crystal = crystal;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static PlayerAction fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<PlayerAction>(json);
    }
}
