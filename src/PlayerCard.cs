/*
 * A player's copy of a card with its remaining dungeon and battle uses, plus JSON conversion and a
 * postable form tagged with the current dungeon id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

[System.Serializable]
public class PlayerCard 
{
    public string id;
    public Card card;
    public Player player;
    public int dungeonUsesRemaining;
    public int battleUsesRemaining;

    public PlayerCard(string id, Card card, Player player, int dungeonUsesRemaining, int battleUsesRemaining = -1)
    {
        this.id = id;
        this.card = card;
        this.player = player;
        this.dungeonUsesRemaining = dungeonUsesRemaining;
        this.battleUsesRemaining = battleUsesRemaining;
    }

    /// <summary>
    /// Use counts come from the card's modifiers, or 2 when a modifier is missing; e.g. a card with
    /// dungeonUses 3 and no non-equippable modifier gets 3 and 2. A null card throws.
    /// </summary>
    public static PlayerCard getInstance(Card card, Player player)
    {
        return new PlayerCard(null, card, player,
            card.equippableModifier != null ? card.equippableModifier.dungeonUses : 2,
            card.nonEquippableModifier != null ? card.nonEquippableModifier.battleUses : 2);
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static PlayerCard fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<PlayerCard>(json);
    }

    public object toPostable()
    {
        // GameData.instance must have a current dungeon before this is called; the nested card and
        // player are serialized whole.
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
    //remove playercard id
        jsonObject.Property("id").Remove();
        //add dungeon ID
        jsonObject.Add(new JProperty("dungeonId",GameData.instance.getCurrentDungeon().id));
        
        return jsonObject;
    }

    public static List<PlayerCard> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<PlayerCard>>(json);
    }

}
