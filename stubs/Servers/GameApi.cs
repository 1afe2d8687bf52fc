// Stands in for the game's REST server (Strapi style): collections kept in memory, seeded from data/*.json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public class GameApi
    {
        // The collection each relation field points to: an id (or a list of ids) given there is
        // replaced by that entry, inlined whole, and so is an object whose id names a stored entry
        // (Strapi's long hand {id}); any other object given there is kept as it is.
        static readonly Dictionary<string, string> Relations = new Dictionary<string, string>
        {
            ["card"] = "cards", ["cards"] = "cards", ["monsterHand"] = "cards", ["traps"] = "cards",
            ["player"] = "players", ["playerCards"] = "player-cards", ["monster"] = "monsters", ["killedBy"] = "monsters",
            ["event"] = "quest-events", ["start"] = "decision-points", ["adjacentDecisions"] = "decision-points",
            ["loot"] = "loots", ["lootOverride"] = "loots",
        };

        readonly Dictionary<string, JArray> collections = new Dictionary<string, JArray>();

        /// <summary>
        /// Loads every data file but characters.json; "/uploads/..." urls become absolute on baseUrl,
        /// as the game downloads media urls as they are.
        /// </summary>
        public GameApi(string dataDir, string baseUrl)
        {
            var raw = new Dictionary<string, JArray>();
            foreach (string file in Directory.GetFiles(dataDir, "*.json"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (name != "characters")
                    raw[name] = JArray.Parse(File.ReadAllText(file).Replace("\"/uploads/", "\"" + baseUrl + "/uploads/"));
            }
            foreach (var pair in raw)
                collections[pair.Key] = new JArray(pair.Value.Select(e => Resolve((JObject)e.DeepClone(), raw, new List<string> { pair.Key })));
        }

        public JArray Collection(string name)
        {
            lock (collections) return (JArray)List(name).DeepClone();
        }

        JArray List(string name)
        {
            if (!collections.TryGetValue(name, out JArray list)) collections[name] = list = new JArray();
            return list;
        }

        /// <summary>
        /// Inlines the relations of an entry. An entry met again inside one of its own collection
        /// (a decision point's adjacent decisions) is inlined without its relations, which ends cycles.
        /// </summary>
        static JObject Resolve(JObject entry, IDictionary<string, JArray> store, List<string> chain, bool shallow = false)
        {
            foreach (JProperty p in entry.Properties().ToList())
            {
                if (!Relations.TryGetValue(p.Name, out string col))
                {
                    if (p.Value is JObject component) Resolve(component, store, chain, shallow);
                }
                else if (shallow) p.Remove();
                else p.Value = p.Value is JArray a ? new JArray(a.Select(v => Inline(v, col, store, chain))) : Inline(p.Value, col, store, chain);
            }
            return entry;
        }

        static JToken Inline(JToken value, string col, IDictionary<string, JArray> store, List<string> chain)
        {
            if (value is JObject given && Find(store, col, Str(given["id"])) != null) value = given["id"];
            if (!(value is JValue v) || v.Value == null) return value;
            JObject target = Find(store, col, Str(v));
            return target == null ? new JObject { ["id"] = Str(v) } : Resolve((JObject)target.DeepClone(), store, chain.Append(col).ToList(), chain.Contains(col));
        }

        static JObject Find(IDictionary<string, JArray> store, string col, string id)
        {
            return store.TryGetValue(col, out JArray list) ? list.OfType<JObject>().FirstOrDefault(e => Str(e["id"]) == id) : null;
        }

        static string Str(JToken t)
        {
            if (!(t is JValue v) || v.Value == null) return null;
            return v.Type == JTokenType.Boolean ? ((bool)v ? "true" : "false") : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Answers one request under /api/: path is "collection" or "collection/id".
        /// </summary>
        public (int, JToken) Handle(string method, string path, IDictionary<string, string> query, string body)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length > 2 || parts[0] == "") return NotFound();
            lock (collections)
            {
                // An unknown collection is created empty here, so it answers with an empty list,
                // where Strapi answers 404 for a route it does not define.
                JArray list = List(parts[0]);
                JObject entry = parts.Length == 2 ? Find(collections, parts[0], parts[1]) : null;
                if (parts.Length == 2 && entry == null) return NotFound();
                switch (method)
                {
                    case "GET":
                        // List answers hold every matching entry and carry no meta block, where
                        // Strapi pages them (25 per page by default) and adds meta.pagination.
                        return (200, new JObject { ["data"] = entry != null ? entry.DeepClone() : new JArray(Query(list, query)) });
                    case "POST":
                    case "PUT":
                    // PATCH is handled as PUT here; Strapi's REST routes define no PATCH.
                    case "PATCH":
                        if ((method == "POST") != (entry == null)) return NotFound();
                        JObject data;
                        try { data = JObject.Parse(body)["data"] as JObject; } catch (Newtonsoft.Json.JsonException) { data = null; }
                        if (data == null) return (400, Error(400, "ValidationError", "Missing \"data\" payload in the request body"));
                        data.Remove("id");
                        Resolve(data, collections, new List<string> { parts[0] });
                        if (entry == null)
                        {
                            int id = list.Select(e => int.TryParse(Str(e["id"]), out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
                            // Ids are stored and returned as strings, where Strapi returns numeric
                            // ids.
                            entry = new JObject { ["id"] = id.ToString(CultureInfo.InvariantCulture) };
                            list.Add(entry);
                        }
                        foreach (JProperty p in data.Properties()) entry[p.Name] = p.Value;
                        return (200, new JObject { ["data"] = entry.DeepClone() });
                    case "DELETE":
                        if (entry == null) return NotFound();
                        list.Remove(entry);
                        return (200, new JObject { ["data"] = entry });
                }
                return (405, Error(405, "MethodNotAllowedError", "Method Not Allowed"));
            }
        }

        /// <summary>
        /// filters[a][b][$eq]=v and [$ne] (compared as text, booleans as true/false), sort=f[:desc];
        /// populate, pagination and any other key are ignored.
        /// </summary>
        static IEnumerable<JToken> Query(JArray list, IDictionary<string, string> query)
        {
            IEnumerable<JObject> items = list.OfType<JObject>();
            foreach (var pair in query)
            {
                Match m = Regex.Match(pair.Key, @"^filters((?:\[[^\]]+\])+)$");
                if (!m.Success) continue;
                List<string> path = Regex.Matches(m.Groups[1].Value, @"\[([^\]]+)\]").Select(x => x.Groups[1].Value).ToList();
                string op = path[path.Count - 1].StartsWith("$") ? path[path.Count - 1] : "$eq";
                // Any other operator drops its filter, so entries Strapi would filter out through
                // $in, $contains and the like are returned here.
                if (op != "$eq" && op != "$ne") continue;
                if (path[path.Count - 1].StartsWith("$")) path.RemoveAt(path.Count - 1);
                string value = pair.Value;
                items = items.Where(e => (Str(path.Aggregate((JToken)e, (t, f) => (t as JObject)?[f])) == value) == (op == "$eq"));
            }
            string sort = query.Where(p => p.Key == "sort" || p.Key.StartsWith("sort[")).Select(p => p.Value).FirstOrDefault();
            if (!string.IsNullOrEmpty(sort))
            {
                // Only the first sort field counts here; Strapi orders by every listed field in
                // turn.
                string[] s = sort.Split(',')[0].Split(':');
                System.Func<JObject, JValue> key = e => e[s[0]] as JValue ?? JValue.CreateNull();
                items = s.Length > 1 && s[1].ToLowerInvariant() == "desc" ? items.OrderByDescending(key) : items.OrderBy(key);
            }
            return items.Select(e => e.DeepClone());
        }

        static (int, JToken) NotFound() => (404, Error(404, "NotFoundError", "Not Found"));

        static JObject Error(int status, string name, string message) => new JObject
        {
            ["data"] = null,
            ["error"] = new JObject { ["status"] = status, ["name"] = name, ["message"] = message },
        };
    }
}
