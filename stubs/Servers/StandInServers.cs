// Stands in for the game's outside servers in one process: game REST server, sign-in, character service, image hosts, webhook sink and event broker.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public record BrokerMessage(string Address, string Body);

    /// <summary>
    /// HTTP on 127.0.0.1:port (/api, /auth, /graphql, /axies/.../*.png, /uploads/, /webhook) and the
    /// amqps broker on 127.0.0.1:port+1. Dispose stops both.
    /// </summary>
    public sealed class StandInServers : IDisposable
    {
        public int Port { get; }
        readonly HttpListener listener = new HttpListener();
        readonly GameApi api;
        readonly JArray characters;
        readonly Broker broker;
        readonly List<BrokerMessage> messages = new List<BrokerMessage>();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        static readonly byte[] Blank = Png(64, 64);

        StandInServers(int port, string certPath, string dataDir)
        {
            Port = port;
            dataDir ??= Path.Combine(AppContext.BaseDirectory, "data");
            api = new GameApi(dataDir, "http://127.0.0.1:" + port);
            characters = JArray.Parse(File.ReadAllText(Path.Combine(dataDir, "characters.json")));
            broker = new Broker(port + 1, certPath, messages);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Accept);
        }

        public static StandInServers Start(int port, string certPath, string dataDir = null) => new StandInServers(port, certPath, dataDir);

        /// <summary>A copy of what the game server holds in one collection, e.g. "decks".</summary>
        public JArray Collection(string name) => api.Collection(name);

        /// <summary>Every message the broker has received, in order.</summary>
        public IReadOnlyList<BrokerMessage> Messages
        {
            get { lock (messages) return messages.ToArray(); }
        }

        public void Dispose()
        {
            listener.Close();
            broker.Dispose();
        }

        async Task Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        record Reply(int Status, string Type, byte[] Body, string Location = null);

        static Reply Json(int status, JToken body) => new Reply(status, "application/json", Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Reply reply;
            try
            {
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                string raw = request.RawUrl;
                int q = raw.IndexOf('?');
                reply = Route(request.HttpMethod, Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)), Form(q < 0 ? "" : raw.Substring(q + 1)), body);
            }
            catch (Exception e)
            {
                reply = Json(500, new JObject { ["error"] = e.Message });
            }
            Console.WriteLine("[server] " + request.HttpMethod + " " + request.RawUrl + " -> " + reply.Status);
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.Type;
                if (reply.Location != null) response.RedirectLocation = reply.Location;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception) { }
        }

        Reply Route(string method, string path, Dictionary<string, string> query, string body)
        {
            if (path.StartsWith("/api/"))
            {
                (int status, JToken json) = api.Handle(method, path.Substring(5), query, body);
                return Json(status, json);
            }
            if (method == "GET" && path.StartsWith("/uploads/"))
                return new Reply(200, "image/png", Blank);
            Match image = Regex.Match(path, @"^/axies/([^/]+)/axie/axie-full-transparent\.png$");
            if (method == "GET" && image.Success)
                return Character(image.Groups[1].Value) != null ? new Reply(200, "image/png", Blank) : Json(404, new JObject { ["error"] = "no such character" });
            if (path == "/graphql")
                return GraphQL(method == "GET" ? query.GetValueOrDefault("query") : (string)JObject.Parse(body)["query"]);
            if (method == "POST" && path == "/webhook")
            {
                Console.WriteLine("[webhook] " + (Form(body).GetValueOrDefault("content") ?? body));
                return new Reply(204, "text/plain", Array.Empty<byte>());
            }
            Match auth = Regex.Match(path, @"^/auth/realms/([^/]+)/protocol/openid-connect/(auth|token)$");
            if (auth.Success)
                return auth.Groups[2].Value == "auth" ? Authorize(query) : Token(auth.Groups[1].Value, Form(body));
            return Json(404, new JObject { ["error"] = "Not Found" });
        }

        /// <summary>Signs in at once: a new subject per login, handed over through the code.</summary>
        Reply Authorize(Dictionary<string, string> query)
        {
            string uri = query.GetValueOrDefault("redirect_uri");
            if (string.IsNullOrEmpty(uri)) return Json(400, new JObject { ["error"] = "invalid_request" });
            // Unlike a real OpenID Connect server, no login page is shown and client_id,
            // response_type and scope are not checked; each code maps to a fresh subject, so every
            // login is a new player.
            string code = Guid.NewGuid().ToString("N");
            lock (codes) codes[code] = Guid.NewGuid().ToString();
            string state = query.GetValueOrDefault("state");
            string location = uri + (uri.Contains('?') ? "&" : "?") + "code=" + code + (state != null ? "&state=" + Uri.EscapeDataString(state) : "");
            return new Reply(302, "text/plain", Array.Empty<byte>(), location);
        }

        Reply Token(string realm, Dictionary<string, string> form)
        {
            string subject;
            lock (codes)
            {
                // Only grant_type and the code are checked, not redirect_uri, client_id or a
                // client secret as an OAuth server would; Remove takes the code out, so it works
                // once.
                if (form.GetValueOrDefault("grant_type") != "authorization_code" || !codes.Remove(form.GetValueOrDefault("code") ?? "", out subject))
                    return Json(400, new JObject { ["error"] = "invalid_grant" });
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string user = "player-" + subject.Substring(0, 8);
            var claims = new JObject
            {
                ["iss"] = "http://127.0.0.1:" + Port + "/auth/realms/" + realm,
                ["sub"] = subject,
                ["aud"] = form.GetValueOrDefault("client_id"),
                ["iat"] = now,
                ["exp"] = now + 3600,
                ["preferred_username"] = user,
                ["email"] = user + "@players.test",
            };
            // The token is unsigned (alg none, empty signature part), where a real sign-in server
            // signs it; the same string serves as access and ID token.
            string jwt = Base64Url(new JObject { ["alg"] = "none", ["typ"] = "JWT" }) + "." + Base64Url(claims) + ".";
            return Json(200, new JObject { ["access_token"] = jwt, ["id_token"] = jwt, ["token_type"] = "Bearer", ["expires_in"] = 3600 });
        }

        static string Base64Url(JObject o) => Convert.ToBase64String(Encoding.UTF8.GetBytes(o.ToString(Formatting.None))).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        JObject Character(string id) => characters.OfType<JObject>().FirstOrDefault(c => (string)c["id"] == id);

        /// <summary>The two queries the game sends: characters owned by a wallet, and one character's genes.</summary>
        Reply GraphQL(string query)
        {
            // The query text is matched with regular expressions, not parsed: variables and other
            // arguments are ignored, and results holds every owned character sorted by numeric id.
            Match owned = Regex.Match(query ?? "", @"axies\s*\(.*owner\s*:\s*""([^""]*)""");
            if (owned.Success)
            {
                var ids = characters.OfType<JObject>()
                    .Where(c => string.Equals((string)c["owner"], owned.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(c => long.TryParse((string)c["id"], out long n) ? n : 0)
                    .Select(c => new JObject { ["id"] = c["id"] }).ToList();
                return Json(200, new JObject { ["data"] = new JObject { ["axies"] = new JObject { ["total"] = ids.Count, ["results"] = new JArray(ids) } } });
            }
            Match one = Regex.Match(query ?? "", @"axie\s*\(\s*axieId\s*:\s*""([^""]*)""");
            if (one.Success)
            {
                JObject c = Character(one.Groups[1].Value);
                JToken axie = c == null ? JValue.CreateNull() : new JObject { ["id"] = c["id"], ["genes"] = c["genes"], ["newGenes"] = c["newGenes"] };
                return Json(200, new JObject { ["data"] = new JObject { ["axie"] = axie } });
            }
            return Json(400, new JObject { ["errors"] = new JArray(new JObject { ["message"] = "unsupported query" }) });
        }

        /// <summary>Parses a query string or a form body; later keys win.</summary>
        static Dictionary<string, string> Form(string text)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        /// <summary>A blank (transparent) RGBA PNG of the given size.</summary>
        static byte[] Png(int width, int height)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                zlib.Write(new byte[height * (1 + width * 4)]);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var word = new byte[4];
            BigEndian(word, 0, (uint)data.Length);
            png.Write(word);
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(word, 0, ~crc);
            png.Write(word);
        }

        static void BigEndian(byte[] buffer, int offset, uint value)
        {
            for (int i = 0; i < 4; i++) buffer[offset + i] = (byte)(value >> (24 - 8 * i));
        }
    }
}
