/*
 * Announces that a dungeon was left by sending one AMQP message {"id": dungeonId} over TLS to the
 * left-dungeon-events address. sendMessage reads the broker URL and certificate path, then starts
 * SendMessageAsync, which opens a connection, sends the message and closes the connection.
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

class LeftDungeonMessageSend
{
    

    /// <summary>
    /// Returns 0 once the message is sent and the connection closed, and 1 after logging any
    /// exception thrown along the way.
    /// </summary>
    static async Task<int> SendMessageAsync(string brokerUrl, string address, string certfile, string dungeonId)
    {
        try
        {
            ConnectionFactory cf = new ConnectionFactory();
            cf.TCP.NoDelay = true;
            cf.TCP.SendBufferSize = 16 * 1024;
            cf.TCP.SendTimeout = 30000;
            cf.TCP.ReceiveBufferSize = 16 * 1024;
            cf.TCP.ReceiveTimeout = 30000;
            // Accepts the broker's certificate when the platform reports no errors, or when its
            // hash equals the hash of the certificate in certfile.
            cf.SSL.RemoteCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None || (certificate != null && certificate.GetCertHashString() == X509Certificate.CreateFromCertFile(certfile).GetCertHashString());
            // The same file is also presented as the client certificate.
            cf.SSL.ClientCertificates.Add(X509Certificate.CreateFromCertFile(certfile));
            cf.SSL.CheckCertificateRevocation = false;



            cf.AMQP.MaxFrameSize = 65536;

            cf.AMQP.HostName = "eventhub.example"; //has to match name of CN in broker certificate
            cf.AMQP.ContainerId = "left-dungeon-events";

            Address addr = new Address(brokerUrl);
            Connection connection = await cf.CreateAsync(addr);
            SenderLink senderLink = new SenderLink(new Session(connection), "sender1", address);

            JObject packetObject = new JObject();
            packetObject.Add(new JProperty("id", dungeonId));
            
            Message message = new Message(JsonConvert.SerializeObject(packetObject));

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
    
    public static void sendMessage(string dungeonId)
    {
        // GAME_BROKER_URL overrides the default broker URL when it is set.
        string brokerUrl = Environment.GetEnvironmentVariable("GAME_BROKER_URL") ?? "amqps://eventhub.example:443";
        string address = "left-dungeon-events";
        
        Console.WriteLine("data path is: " + UnityEngine.Application.dataPath);
        // The returned task is not awaited, so this returns before the message is sent and the 0
        // or 1 result is dropped.
        SendMessageAsync(brokerUrl, address, UnityEngine.Application.dataPath + "/Resources/broker.crt", dungeonId);
    }
}
