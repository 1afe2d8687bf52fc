using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// A room of the run (the /quest-events entity). It holds at most one kind of encounter in
/// practice; the full constructor requires image and playerActions.
/// </summary>
[System.Serializable]
public class QuestEvent
{
    public string id;
    public string image;
    public MonsterRoom monsterRoom;
    public List<PlayerAction> playerActions;
    public TrapRoom trapRoom;
    public TreasureRoom treasureRoom;

    public QuestEvent(string image, List<PlayerAction> playerActions, MonsterRoom monsterRoom = null, TrapRoom trapRoom = null, TreasureRoom treasureRoom = null)
    {
        if (image == null || playerActions == null) 
        {
            throw new Exception("Image and Player Actions should not be null");
        }

        this.image = image;
        this.monsterRoom = monsterRoom;
        this.playerActions = playerActions;
        this.treasureRoom = treasureRoom;
        this.trapRoom = trapRoom;
    }

    public QuestEvent() { }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static QuestEvent fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<QuestEvent>(json);
    }

    public static List<QuestEvent> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<QuestEvent>>(json);
    }
}
