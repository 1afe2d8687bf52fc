/*
 * A named deck of player cards owned by a player, with a selected flag, convertible to JSON and to
 * a postable object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

[System.Serializable]
public class Deck 
{
    public string id;
    public List<PlayerCard> playerCards;
    public bool selected;
    public string name;
    public Player player;

    public Deck(string id, bool selected, string name, Player player, List<PlayerCard> playerCards)
    {
        this.id = id;
        this.selected = selected;
        this.name = name;
        this.player = player;
        this.playerCards = playerCards;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Deck fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Deck>(json);
    }

    public static List<Deck> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<Deck>>(json);
    }

    public object toPostable(bool removeId)
    {
        // Round-trips through JSON to get an editable JObject; the id key is always present
        // because Newtonsoft writes null fields by default, so Property("id") finds it. Only the
        // top-level id is removed; ids inside the nested player and cards stay.
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
        if (removeId)
        {
            jsonObject.Property("id").Remove();
        }

        return jsonObject;

    }
}
