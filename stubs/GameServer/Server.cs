// Stand-in for the game server: HTTP on 127.0.0.1 (game center, ping, config, service.php), the signed wire format and the sessions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>A player's state as the login reply would give it, for tests.</summary>
    public sealed class PlayerState
    {
        internal PlayerState(JsonObject data)
        {
            Data = data;
        }

        /// <summary>The full player object (keys as in the client's PlayerObj).</summary>
        public JsonObject Data { get; }

        public string Id => (string)Data["_id"];
        public string Name => (string)Data["name"];
        public int Coin => (int)Data["coin"];
        public int Cash => (int)Data["cash"];
        public int Energy => (int)Data["energy"];
        public int SnsPoint => (int)Data["snsPoint"];
        public IReadOnlyList<string> DriverIds => Data["driverIds"].AsArray().Select(d => (string)d).ToList();
        /// <summary>Owned cars: carId -> {carId, level, accLevel, maxSpeedLevel, oilLevel}.</summary>
        public JsonObject Cars => Data["cars"].AsObject();
        /// <summary>Package items: itemId -> count.</summary>
        public IReadOnlyDictionary<string, int> Items => Data["package"].AsObject().ToDictionary(kv => kv.Key, kv => (int)kv.Value["num"]);
    }

    public sealed class Server
    {
        sealed class Session
        {
            public string Sid, Cars;
            public Player Player;
        }

        const int OK = 0, NO_LOGIN = 1, BAD_SIGN = 2, FAILED = -1;
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly Game game;
        readonly string configText, appVer;
        int port;

        /// <param name="port">0 = a free port.</param>
        public Server(int port = 0)
        {
            string dir = FindResources();
            configText = File.ReadAllText(Path.Combine(dir, "Config", "config"));
            var versions = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "Version", "AppVer"))).AsObject();
            appVer = (string)(versions["p360"] ?? versions.First().Value)["AppVer"];
            game = new Game(JsonNode.Parse(configText).AsObject(), () => DateTimeOffset.UtcNow.Add(ClockShift).ToUnixTimeSeconds());
            this.port = port;
        }

        /// <summary>The origin, e.g. http://127.0.0.1:5180 (set by Start).</summary>
        public string Url { get; private set; }

        /// <summary>While true every request is answered 503.</summary>
        public bool Unreachable { get; set; }

        /// <summary>The key the client signs with (RemoteClient's SecureKey).</summary>
        public string SecureKey { get; } = "SECURE_KEY_PLACEHOLDER";

        /// <summary>Moves the server clock (tyre regeneration, days, race schedule) for tests.</summary>
        public TimeSpan ClockShift { get; set; }

        public void Start()
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
        }

        /// <summary>Every session dies, as after a server restart.</summary>
        public void ForgetSessions()
        {
            lock (game)
            {
                sessions.Clear();
            }
        }

        /// <summary>Marks an order paid; only a test's own call does this. False for an unknown order.</summary>
        public bool MarkOrderPaid(string orderId)
        {
            lock (game)
            {
                return game.MarkOrderPaid(orderId);
            }
        }

        /// <summary>The account's current state, or null.</summary>
        public PlayerState FindPlayer(string userName)
        {
            lock (game)
            {
                var p = game.FindByLogin(userName);
                if (p == null) return null;
                game.Refresh(p);
                return new PlayerState(JsonNode.Parse(game.Full(p).ToJsonString()).AsObject());
            }
        }

        static string FindResources()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return Path.Combine(d.FullName, "Resources");
                }
            }
            throw new DirectoryNotFoundException("Resources folder not found (set UNITY_RESOURCES)");
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            string body, type = "application/json";
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (Unreachable)
                {
                    status = 503;
                    body = "service unavailable";
                }
                else if (path.EndsWith("/index.php/gateway")) body = Gateway();
                else if (path.EndsWith("/pingtest.txt"))
                {
                    body = "ok";
                    type = "text/plain";
                }
                else if (path.EndsWith("/config/resources.js")) body = configText;
                else if (path.EndsWith("/service.php"))
                {
                    using var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8);
                    body = Service(reader.ReadToEnd());
                }
                else
                {
                    status = 404;
                    body = "not found";
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = e.Message;
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type + "; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        /// <summary>The game center: this server as the game server, at the client's own version.</summary>
        string Gateway()
        {
            return new JsonObject
            {
                ["data"] = new JsonObject
                {
                    ["version"] = new JsonObject { ["appVer"] = appVer, ["upgradeUrl"] = Url + "/carrush/download/game.apk" },
                    ["server"] = new JsonObject { ["available"] = true, ["msg"] = "" },
                    ["url"] = Url + "/carrush",
                },
            }.ToJsonString(Json);
        }

        static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

        static JsonObject Result(bool success, JsonNode data, int code, string message)
        {
            return new JsonObject { ["success"] = success, ["data"] = data, ["errorCode"] = code, ["errorMessage"] = message };
        }

        string Package(int code, string sid, JsonObject common, JsonArray results)
        {
            return new JsonObject
            {
                ["errorCode"] = code, ["time"] = game.Now(), ["sid"] = sid, ["commonData"] = common ?? new JsonObject(), ["results"] = results,
            }.ToJsonString(Json);
        }

        static JsonArray FailAll(JsonArray requests, int code, string message) =>
            new JsonArray(requests.Select(r => (JsonNode)Result(false, null, code, message)).ToArray());

        /// <summary>
        /// One package: {"seq","sid","sign","requests":[{"service","params"}]}, sign = md5hex(seq + requests text + SecureKey).
        /// Requests run in order; an auth request opens a session. Without a live session a package that does not
        /// start with an auth request is refused with NO_LOGIN.
        /// </summary>
        string Service(string text)
        {
            using var doc = JsonDocument.Parse(text);
            var root = doc.RootElement;
            string seq = root.TryGetProperty("seq", out var s) ? (s.ValueKind == JsonValueKind.String ? s.GetString() : s.GetRawText()) : "";
            string sid = root.TryGetProperty("sid", out var si) && si.ValueKind == JsonValueKind.String ? si.GetString() : null;
            string sign = root.TryGetProperty("sign", out var sg) && sg.ValueKind == JsonValueKind.String ? sg.GetString() : "";
            string raw = root.TryGetProperty("requests", out var rq) ? rq.GetRawText() : "[]";
            var requests = JsonNode.Parse(raw) as JsonArray ?? new JsonArray();
            if (!string.Equals(Md5(seq + raw + SecureKey), sign, StringComparison.OrdinalIgnoreCase))
            {
                return Package(BAD_SIGN, sid, null, FailAll(requests, BAD_SIGN, "签名错误"));
            }
            lock (game)
            {
                sessions.TryGetValue(sid ?? "", out var session);
                if (session == null && !(requests.Count > 0 && Game.IsAuth(Game.Str(requests[0]?["service"]))))
                {
                    return Package(NO_LOGIN, sid, null, FailAll(requests, NO_LOGIN, "请先登录"));
                }
                var results = new JsonArray();
                foreach (var r in requests)
                {
                    string name = Game.Str(r?["service"]);
                    if (session == null && !Game.IsAuth(name))
                    {
                        results.Add(Result(false, null, NO_LOGIN, "请先登录"));
                        continue;
                    }
                    var call = new Call(session?.Player, r?["params"] as JsonObject ?? new JsonObject());
                    try
                    {
                        var data = game.Invoke(name, call);
                        if (call.SignedIn != null) session = Open(call.SignedIn);
                        results.Add(Result(true, data, OK, ""));
                    }
                    catch (Fail f)
                    {
                        results.Add(Result(false, f.Data, FAILED, f.Message));
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("GameServer: " + name + " failed: " + e);
                        results.Add(Result(false, null, FAILED, "服务器错误"));
                    }
                }
                return Package(OK, session?.Sid ?? sid, session == null ? null : CommonData(session), results);
            }
        }

        Session Open(Player p)
        {
            var session = new Session { Sid = Guid.NewGuid().ToString("N"), Player = p };
            sessions[session.Sid] = session;
            session.Cars = game.CarsJson(p).ToJsonString();
            return session;
        }

        /// <summary>commonData.player: the money/progress fields on every reply, and the cars when changed since this session last saw them.</summary>
        JsonObject CommonData(Session session)
        {
            var p = session.Player;
            game.Refresh(p);
            var player = game.Common(p);
            string cars = game.CarsJson(p).ToJsonString();
            if (cars != session.Cars)
            {
                session.Cars = cars;
                player["cars"] = game.CarsJson(p);
            }
            return new JsonObject { ["player"] = player };
        }
    }
}
