using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// A room holds at most one kind of encounter in practice; image and playerActions are required.
/// </summary>
[System.Serializable]
public class Room
{
    public string image;
    public MonsterRoom monsterRoom;
    public List<PlayerAction> playerActions;
    public TrapRoom trapRoom;
    public TreasureRoom treasureRoom;

    public Room(string image, List<PlayerAction> playerActions, MonsterRoom monsterRoom = null, TrapRoom trapRoom = null, TreasureRoom treasureRoom = null)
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

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Room fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Room>(json);
    }
}
