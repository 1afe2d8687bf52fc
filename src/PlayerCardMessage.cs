/*
 * Carries a player id, a card id and flags telling whether the card is being added or removed,
 * with Json.NET conversion both ways.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

//AMQP Broker:Events
using Amqp;
using Amqp.Framing;
using Amqp.Sasl;
using Amqp.Types;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

[Serializable]
public class PlayerCardMessage
{
    public string playerId;
    public string cardId;
    public bool addingCard;
    public bool removingCard;

    /// <summary>
    /// Both flags are stored as given; nothing stops both being true or both being false.
    /// </summary>
    public PlayerCardMessage(string playerId, string cardId, bool addingCard, bool removingCard)
    {
        this.playerId = playerId;
        this.cardId = cardId;
        this.addingCard = addingCard;
        this.removingCard = removingCard;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public static PlayerCardMessage fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<PlayerCardMessage>(json);
    }
}
