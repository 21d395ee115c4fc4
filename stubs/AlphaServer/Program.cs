// Replacement for the plug-in's local data service (http://localhost:3000): keeps its records in a JSON data file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlphaServer
{
    public static class Program
    {
        static readonly string[] Collections = { "users", "layers", "boards", "channels", "cats", "frames" };
        static readonly string[] LayerFields = { "name", "color", "scale", "tags", "parent" };
        static JObject Data;
        static string DataPath;

        /// <summary>
        /// Argument: the data file (default data.json next to the exe); a missing file starts as a copy of seed.json.
        /// </summary>
        public static void Main(string[] args)
        {
            var here = AppDomain.CurrentDomain.BaseDirectory;
            DataPath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(here, "data.json"));
            if (!File.Exists(DataPath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(DataPath));
                File.Copy(Path.Combine(here, "seed.json"), DataPath);
            }
            Data = JObject.Parse(File.ReadAllText(DataPath));
            foreach (var c in Collections)
                if (!(Data[c] is JArray))
                    Data[c] = new JArray();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:3000/");
            listener.Prefixes.Add("http://127.0.0.1:3000/");
            listener.Start();
            Console.WriteLine($"AlphaServer listening on http://localhost:3000/ (data: {DataPath})");
            while (true)
            {
                var ctx = listener.GetContext();
                var req = ctx.Request;
                string body;
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                (int status, JToken answer) res;
                try
                {
                    res = Handle(req.HttpMethod, req.Url.AbsolutePath, body);
                }
                catch (Exception e) when (e is JsonException || e is InvalidCastException)
                {
                    res = (400, new JObject { ["error"] = e.Message });
                }
                var bytes = Encoding.UTF8.GetBytes(res.answer.ToString(Formatting.None));
                ctx.Response.StatusCode = res.status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                Console.WriteLine($"{req.HttpMethod} {req.Url.AbsolutePath} {res.status}");
            }
        }

        static (int, JToken) Handle(string method, string path, string body)
        {
            var parts = path.Trim('/').Split('/');
            if (method == "GET" && path == "/init")
                return (200, new JObject(new[] { "boards", "channels", "layers", "cats", "frames" }.Select(c => new JProperty(c, Data[c]))));
            if (method == "GET" && parts.Length == 2 && parts[0] == "rough")
                return Collections.Contains(parts[1]) ? (200, Data[parts[1]]) : (404, new JObject { ["error"] = "no collection " + parts[1] });
            if (method == "POST" && path == "/authorize")
                return (200, Authorize((JObject)JToken.Parse(body)));
            if (method == "POST" && path == "/inject/users")
                return (200, AddUser((JObject)JToken.Parse(body)));
            if (method == "POST" && path == "/inject/layers")
                return (200, InjectLayers((JArray)JToken.Parse(body)));
            return (404, new JObject { ["error"] = $"no route {method} {path}" });
        }

        static JArray Collection(string name) => (JArray)Data[name];

        static int NextId(JArray a) => (a.Select(r => (int?)r["id"]).Max() ?? 0) + 1;

        static void Save() => File.WriteAllText(DataPath, Data.ToString());

        /// <summary>
        /// One user per machine: a new machine is registered with the next id, a known one has its name and type updated.
        /// </summary>
        static JObject Authorize(JObject u)
        {
            var users = Collection("users");
            var user = users.OfType<JObject>().FirstOrDefault(r => (string)r["machine"] == (string)u["machine"]);
            var state = user == null ? "registered" : "updated";
            if (user == null)
                users.Add(user = new JObject { ["id"] = NextId(users), ["machine"] = u["machine"] });
            user["name"] = u["name"];
            user["type"] = u["type"];
            Save();
            var answer = (JObject)user.DeepClone();
            answer["state"] = state;
            return answer;
        }

        static JObject AddUser(JObject u)
        {
            var users = Collection("users");
            var user = new JObject { ["id"] = NextId(users), ["machine"] = u["machine"], ["name"] = u["name"], ["type"] = u["type"] };
            users.Add(user);
            Save();
            return user;
        }

        /// <summary>
        /// id -1: a new layer with the next id; an id with a name: that layer's fields; an id without a name: its parent.
        /// Records naming an unknown id are skipped.
        /// </summary>
        static JArray InjectLayers(JArray records)
        {
            var layers = Collection("layers");
            foreach (var r in records.OfType<JObject>())
            {
                var id = (int?)r["id"] ?? -1;
                var layer = layers.OfType<JObject>().FirstOrDefault(l => (int)l["id"] == id);
                if (layer == null)
                {
                    if (id != -1)
                        continue;
                    layers.Add(layer = new JObject { ["id"] = NextId(layers) });
                }
                foreach (var f in r["name"] != null ? LayerFields : new[] { "parent" })
                    if (r[f] != null && r[f].Type != JTokenType.Null)
                        layer[f] = r[f];
                if (layer["tags"] == null)
                    layer["tags"] = new JArray();
                if (layer["parent"] == null)
                    layer["parent"] = 0;
            }
            Save();
            return layers;
        }
    }
}
