/*
 * A player account record (id, subject, names) with seven equipment slots covering head, hands and
 * feet, convertible to JSON and to a postable object without its id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

[System.Serializable]
public class Player
{
    public string id;
    public string subject;
    public string preferredUsername;
    public string givenName;
    public string testName;
    public EquipmentSlot bothFeetEquipmentSlot;
    public EquipmentSlot bothHandsEquipmentSlot;
    public EquipmentSlot headEquipmentSlot;
    public EquipmentSlot leftFootEquipmentSlot;
    public EquipmentSlot leftHandEquipmentSlot;
    public EquipmentSlot rightFootEquipmentSlot;
    public EquipmentSlot rightHandEquipmentSlot;

    /// <summary>
    /// Head, left hand and right hand are positional but may be null; bothFeet, bothHands, leftFoot
    /// and rightFoot default to null. No argument is validated.
    /// </summary>
    public Player(string id, string subject, string preferredUsername, string givenName, string testName, EquipmentSlot headEquipmentSlot, EquipmentSlot leftHandEquipmentSlot, EquipmentSlot rightHandEquipmentSlot, EquipmentSlot bothFeetEquipmentSlot = null, EquipmentSlot bothHandsEquipmentSlot = null, EquipmentSlot leftFootEquipmentSlot = null, EquipmentSlot rightFootEquipmentSlot = null)
    {
        this.id = id;
        this.subject = subject;
        this.preferredUsername = preferredUsername;
        this.givenName = givenName;
        this.testName = testName;
        this.headEquipmentSlot = headEquipmentSlot;
        this.leftHandEquipmentSlot = leftHandEquipmentSlot;
        this.rightHandEquipmentSlot = rightHandEquipmentSlot;
        this.bothHandsEquipmentSlot = bothHandsEquipmentSlot;
        this.leftFootEquipmentSlot = leftFootEquipmentSlot;
        this.rightFootEquipmentSlot = rightFootEquipmentSlot;
        this.bothFeetEquipmentSlot = bothFeetEquipmentSlot;

    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Player fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Player>(json);
    }

    public static List<Player> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<Player>>(json);
    }

    /// <summary>
    /// Always drops the id, unlike Deck.toPostable, which makes that optional. Equipment slots stay
    /// nested as objects with cardId and type.
    /// </summary>
    public object toPostable()
    {
        JObject jsonObject = (JObject)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this));
        // The id key exists even when null because Newtonsoft writes null fields by default, so
        // Property returns a property to remove.
        jsonObject.Property("id").Remove();

        return jsonObject;
    }
}
