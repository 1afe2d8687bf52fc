// Stands in for the AMQP 1.0 event broker: an amqps listener that accepts messages on any address and logs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Amqp;
using Amqp.Framing;
using Amqp.Listener;

namespace StandIn
{
    sealed class Broker : ILinkProcessor, IDisposable
    {
        readonly ContainerHost host;
        readonly List<BrokerMessage> messages;

        /// <summary>
        /// Makes a self-signed certificate, writes its public part (DER) to certPath for the game to
        /// trust, and listens on amqps://127.0.0.1:port without SASL or client certificates.
        /// </summary>
        public Broker(int port, string certPath, List<BrokerMessage> messages)
        {
            this.messages = messages;
            X509Certificate2 certificate = MakeCertificate();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(certPath)));
            File.WriteAllBytes(certPath, certificate.Export(X509ContentType.Cert));
            host = new ContainerHost(new List<Address> { new Address("amqps://127.0.0.1:" + port) }, certificate);
            host.RegisterLinkProcessor(this);
            host.Open();
        }

        static X509Certificate2 MakeCertificate()
        {
            using RSA rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=eventhub.example", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("eventhub.example");
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
        }

        /// <summary>Every sender link is accepted, whatever its address; receiving is not offered.</summary>
        public void Process(AttachContext attach)
        {
            if (attach.Attach.Role)
                attach.Complete(new Error(ErrorCode.NotImplemented) { Description = "this broker only accepts messages" });
            else
                attach.Complete(new TargetLinkEndpoint(new Sink(this, (attach.Attach.Target as Target)?.Address), attach.Link), 100);
        }

        sealed class Sink : IMessageProcessor
        {
            readonly Broker broker;
            readonly string address;

            public Sink(Broker broker, string address)
            {
                this.broker = broker;
                this.address = address;
            }

            public int Credit => 100;

            public void Process(MessageContext context)
            {
                object body = context.Message.Body;
                string text = body is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(body);
                lock (broker.messages) broker.messages.Add(new BrokerMessage(address, text));
                Console.WriteLine("[broker] " + address + ": " + text);
                // Each message is accepted at once and only kept in the shared list and logged, so
                // no link can ever read it back, whereas an AMQP broker holds messages for
                // receiving links.
                context.Complete();
            }
        }

        public void Dispose() => host.Close();
    }
}
