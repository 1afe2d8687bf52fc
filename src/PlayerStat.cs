/*
 * Run statistics for one player (contiguous rooms, cards earned, crystals spent, experience,
 * average roll, killer), with JSON conversion and two postable forms.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

[System.Serializable]
public class PlayerStat
{
    public string id;
    public long contiguousRooms;
    public long cardsEarned;
    public long crystalsSpent;
    public long earnedEXP;
    public int averageDieRoll;
    public Player player;
    public Monster killedBy;

    public PlayerStat(string id, long contiguousRooms, long cardsEarned, long crystalsSpent, long earnedEXP, int averageDieRoll, Player player, Monster killedBy)
    {
        this.id = id;
        this.contiguousRooms = contiguousRooms;
        this.cardsEarned = cardsEarned;
        this.crystalsSpent = crystalsSpent;
        this.earnedEXP = earnedEXP;
        this.averageDieRoll = averageDieRoll;
        this.player = player;
        this.killedBy = killedBy;
    }

    /// <summary>
    /// Starts every counter at 0 with null id and killedBy, so a fresh record can be posted through
    /// toPostable.
    /// </summary>
    public static PlayerStat createInstance(Player player)
    {
        return new PlayerStat(null, 0, 0, 0, 0, 0, player, null);
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static PlayerStat fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<PlayerStat>(json);
    }

    public static List<PlayerStat> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<PlayerStat>>(json);
    }

    public object toPostable()
    {
        // As in Player.toPostable, the id key is present even when null, so removing it does not
        // fail.
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
        //remove id
        jsonObject.Property("id").Remove();

        return jsonObject;
    }

    /// <summary>
    /// Same as toPostable but keeps the id key, written as null if unset.
    /// </summary>
    public object toPostableWithId()
    {
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));

        return jsonObject;

    }
}
