/*
 * Publishes a change to a player's cards as one AMQP message to playercards-events over TLS.
 * sendMessage picks the broker URL and certificate path and starts SendMessageAsync, which
 * connects, sends the card JSON with its add and remove flags, and closes the connection; failures
 * are logged and return 1.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Net.Security;

//AMQP Broker:Events
using Amqp;
using Amqp.Framing;
using Amqp.Sasl;
using Amqp.Types;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

class PlayerCardMessageSend
{


    /// <summary>
    /// Same connection flow as LeftDungeonMessageSend. The body is the card wrapped as StrapiSingle
    /// data, with the addingCard and removingCard flags beside its fields, sent as a JSON string.
    /// </summary>
    static async Task<int> SendMessageAsync(string brokerUrl, string address, string certfile, PlayerCard playerCard, bool addingCard, bool removingCard)
    {
        try
        {
            ConnectionFactory cf = new ConnectionFactory();
            cf.TCP.NoDelay = true;
            cf.TCP.SendBufferSize = 16 * 1024;
            cf.TCP.SendTimeout = 30000;
            cf.TCP.ReceiveBufferSize = 16 * 1024;
            cf.TCP.ReceiveTimeout = 30000;
            // Passes when there are no TLS policy errors, or when the broker's certificate hash
            // matches the file at certfile.
            cf.SSL.RemoteCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None || (certificate != null && certificate.GetCertHashString() == X509Certificate.CreateFromCertFile(certfile).GetCertHashString());
            cf.SSL.ClientCertificates.Add(X509Certificate.CreateFromCertFile(certfile));
            cf.SSL.CheckCertificateRevocation = false;

            cf.AMQP.MaxFrameSize = 65536;

            cf.AMQP.HostName = "eventhub.example"; //has to match name of CN in broker certificate
            cf.AMQP.ContainerId = "playercards-events";


            Address addr = new Address(brokerUrl);
            Connection connection = await cf.CreateAsync(addr);
            SenderLink senderLink = new SenderLink(new Session(connection), "sender1", address);

            // The cast requires toPostable to return a JObject; anything else throws
            // InvalidCastException, which is caught below.
            JObject data = (JObject)playerCard.toPostable();
            // JObject.Add throws if the card JSON already has an addingCard or removingCard key,
            // which also ends in the catch.
            data.Add("addingCard", addingCard);
            data.Add("removingCard", removingCard);
            var packetObject = new StrapiSingle { data = data }.toJSON();

            Message message = new Message(packetObject);

            await senderLink.SendAsync(message);

            await connection.CloseAsync();

            return 0;
        }
        catch (Exception e)
        {
            Console.WriteLine("Exception {0}.", e);
            return 1;
        }
    }

    public static void sendMessage(PlayerCard card, bool addingCard, bool removingCard)
    {
        // Falls back to the default broker URL when GAME_BROKER_URL is unset.
        string brokerUrl = Environment.GetEnvironmentVariable("GAME_BROKER_URL") ?? "amqps://eventhub.example:443";
        string address = "playercards-events";
        UnityEngine.Debug.Log("data path is: " + UnityEngine.Application.dataPath);

        // Not awaited: the call returns at the first await inside SendMessageAsync, and its result
        // is discarded.
        SendMessageAsync(brokerUrl, address, UnityEngine.Application.dataPath + "/Resources/broker.crt", card, addingCard, removingCard);
    }
}
