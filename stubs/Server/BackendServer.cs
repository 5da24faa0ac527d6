// Stands in for the game's backend server: JSON POST routes under /v1/ on loopback, state in memory.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>An enrolled device: the player the body's token names.</summary>
    public sealed class Player
    {
        public int Seq;
        public string Id, Token, DeviceNumber, Title, ApiId, ParentId;
        public int BestScore;
        public Dictionary<DateTime, int> DailyScores = new Dictionary<DateTime, int>();
    }

    public sealed record Message(string PlayerId, string Email, string Content);
    public sealed record LevelStat(string PlayerId, int LevelNumber, int ScreenOrder, string Variation, int Duration);
    public sealed record ShareEvent(string PlayerId, bool FacebookShare);
    public sealed record ActivityEvent(string PlayerId, string ActivityId, List<string> LabelIds);
    public sealed record Parent(string Id, string Gsm, string Password, string Caption, string Email, string CoverUrl, string ChannelId, string ChannelTag);

    public sealed class BackendServer : IDisposable
    {
        public const string ApiId = "android-client";
        public const string Secret = "7f3c9a51e2d04b68";
        public const string ParentGsm = "05321234567";
        public const string ParentPassword = "1234";
        public const string NotEmailCode = "Calvidor.Dto.ExceptionIsNotEmail";

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // State (read and seeded by tests; guard with Sync while the server runs).
        public readonly object Sync = new object();
        public readonly List<Player> Players = new List<Player>();
        public readonly List<Message> Messages = new List<Message>();
        public readonly List<LevelStat> LevelStats = new List<LevelStat>();
        public readonly List<ShareEvent> ShareEvents = new List<ShareEvent>();
        public readonly List<ActivityEvent> Activities = new List<ActivityEvent>();
        readonly Parent TheParent = new Parent("parent-1", ParentGsm, ParentPassword, "Veli", "veli@example.com", null, "channel-1", "PARENT");
        public int LevelIteration { get; set; }
        public string AndroidVer { get; set; }
        public string IosVer { get; }
        public JsonArray WordGames { get; }

        readonly HttpListener listener;
        public string Origin { get; }

        BackendServer(HttpListener listener, string origin)
        {
            this.listener = listener;
            Origin = origin;
            string file = Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "levels.json");
            JsonNode set = JsonNode.Parse(File.ReadAllText(file), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            LevelIteration = (int)set["iteration"];
            AndroidVer = (string)set["android_ver"];
            IosVer = (string)set["ios_ver"];
            WordGames = set["wordGames"].AsArray();
        }

        /// <summary>Listens on 127.0.0.1; port 0 takes any free port.</summary>
        public static BackendServer Start(int port = 0)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port;
                if (p == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    p = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { continue; }
                var server = new BackendServer(listener, "http://127.0.0.1:" + p);
                _ = Task.Run(server.Loop);
                return server;
            }
        }

        public void Dispose()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception) { try { ctx.Response.Abort(); } catch (Exception) { } }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            int status = 200;
            JsonObject answer;
            if (!path.StartsWith("/v1/")) { status = 404; answer = Fail(404, "NotFound", "Unknown route " + path); }
            else if (ctx.Request.HttpMethod != "POST") { status = 405; answer = Fail(405, "MethodNotAllowed", "POST only"); }
            else
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonNode req = null;
                try { req = JsonNode.Parse(body); } catch (JsonException) { }
                if (req is not JsonObject) { status = 400; answer = Fail(400, "BadRequest", "The body is not a JSON object"); }
                else
                {
                    // A body of the wrong shape (a list where an object belongs) reads as a bad request.
                    try { lock (Sync) answer = Route(path.Substring(4), (JsonObject)req, ref status); }
                    catch (InvalidOperationException) { status = 400; answer = Fail(400, "BadRequest", "The body has the wrong shape"); }
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString(Json));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        JsonObject Route(string route, JsonObject req, ref int status)
        {
            JsonNode data = req["data"];
            switch (route)
            {
                case "enroll": return EnrollRoute(data);
                case "levels": return LevelsRoute(data);
                case "login": return LoginRoute(req, data);
                case "parent":
                    if ((string)data?["id"] != TheParent.Id) return Fail(404, "NotFound", "No parent with this id");
                    return Ok(new JsonObject { ["id"] = TheParent.Id, ["caption"] = TheParent.Caption, ["gsm"] = TheParent.Gsm, ["email"] = TheParent.Email, ["cover_url"] = TheParent.CoverUrl });
            }
            if (!new[] { "session/check", "user/custom", "user/self", "user/title", "user/score", "user/daily-score", "leaderboard/leaders", "leaderboard",
                "leaderboard/types", "message", "level/stats", "event/share", "activity" }.Contains(route))
            {
                status = 404;
                return Fail(404, "NotFound", "Unknown route " + route);
            }
            Player me = Players.Find(p => p.Token != null && p.Token == Str(req["token"]));
            if (me == null) return Fail(401, "InvalidToken", "Unknown token");
            switch (route)
            {
                case "session/check":
                    return Ok(new JsonObject { ["token"] = me.Token }, new JsonObject
                    {
                        ["api"] = new JsonObject { ["id"] = me.ApiId, ["token"] = me.Token, ["tag"] = "android" },
                        ["user"] = new JsonObject { ["id"] = me.ParentId ?? me.Id }
                    });
                case "user/custom": return Ok(new JsonObject { ["score"] = me.BestScore });
                case "user/self": return Ok(new JsonObject { ["id"] = me.Id, ["title"] = me.Title, ["score"] = me.BestScore });
                case "user/title":
                    me.Title = Str(data?["title"]) ?? me.Title;
                    return Ok(new JsonObject { ["title"] = me.Title });
                case "user/score":
                    int? score = Int(data?["score"]);
                    if (score == null) return Fail(400, "BadRequest", "score is missing");
                    me.BestScore = Math.Max(me.BestScore, score.Value);
                    return Ok(new JsonObject { ["score"] = me.BestScore });
                case "user/daily-score": return DailyRoute(me, data);
                case "leaderboard/leaders":
                case "leaderboard":
                    {
                        bool leaders = route == "leaderboard/leaders";
                        int limit = Int(data?["limit"]) ?? 10;
                        var result = new JsonObject();
                        if (!leaders) result["total"] = Board(me, p => p.BestScore, limit, true);
                        foreach (var (name, days) in new[] { ("daily", 1), ("weekly", 7), ("monthly", 30) })
                            if (data?[name] is JsonValue v && v.TryGetValue(out bool on) && on)
                                result[name] = Board(me, p => Period(p, days), limit, !leaders);
                        return Ok(result);
                    }
                case "leaderboard/types":
                    return Ok(new JsonObject
                    {
                        ["profile_id"] = me.Id,
                        ["monthly_board"] = Board(me, p => Period(p, 30), 10, true),
                        ["weekly_board"] = Board(me, p => Period(p, 7), 10, true),
                        ["daily_board"] = Board(me, p => Period(p, 1), 10, true)
                    });
                case "message":
                    string email = Str(data?["email"]) ?? "";
                    if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return Fail(400, NotEmailCode, "The email address is not valid");
                    Messages.Add(new Message(me.Id, email, Str(data["content"])));
                    return Ok(new JsonObject { ["id"] = Messages.Count.ToString() });
                case "level/stats":
                    if (data is not JsonArray records) return Fail(400, "BadRequest", "data must be a list of records");
                    foreach (JsonNode r in records)
                        LevelStats.Add(new LevelStat(me.Id, Int(r?["level_number"]) ?? 0, Int(r?["screen_order"]) ?? 0, Str(r?["variation_title"]), Int(r?["duration"]) ?? 0));
                    return Ok(new JsonObject { ["count"] = records.Count });
                case "event/share":
                    if (data?["custom"]?["FacebookShare"] is not JsonValue share || !share.TryGetValue(out bool shared))
                        return Fail(400, "BadRequest", "custom.FacebookShare is missing");
                    ShareEvents.Add(new ShareEvent(me.Id, shared));
                    return Ok(new JsonObject { ["id"] = ShareEvents.Count.ToString() });
                default: // activity
                    string activity = Str(data?["activity_id"]);
                    if (string.IsNullOrEmpty(activity)) return Fail(400, "BadRequest", "activity_id is missing");
                    var labels = data["label_ids"] is JsonObject l ? l.Select(kv => kv.Key).ToList() : new List<string>();
                    Activities.Add(new ActivityEvent(me.Id, activity, labels));
                    return Ok(new JsonObject { ["id"] = Activities.Count.ToString() });
            }
        }

        JsonObject EnrollRoute(JsonNode data)
        {
            if (Str(data?["api_id"]) != ApiId || Str(data?["secret"]) != Secret) return Fail(403, "InvalidApiCredentials", "api_id or secret is wrong");
            string device = Str(data["device_number"]);
            if (string.IsNullOrEmpty(device)) return Fail(400, "BadRequest", "device_number is missing");
            return Ok(new JsonObject { ["token"] = Enroll(device).Token });
        }

        /// <summary>The device's player, enrolled with a new token on its first call.</summary>
        public Player Enroll(string deviceNumber)
        {
            lock (Sync)
            {
                Player p = Players.Find(x => x.DeviceNumber == deviceNumber);
                if (p != null) return p;
                p = new Player { Seq = Players.Count + 1, Id = Guid.NewGuid().ToString(), Token = Guid.NewGuid().ToString("N"), DeviceNumber = deviceNumber, ApiId = ApiId };
                p.Title = "Oyuncu " + p.Seq;
                Players.Add(p);
                return p;
            }
        }

        JsonObject LevelsRoute(JsonNode data)
        {
            int asked = Int(data?["iteration"]) ?? 0;
            bool changed = LevelIteration > asked;
            return Ok(new JsonObject
            {
                ["iteration"] = LevelIteration, ["android_ver"] = AndroidVer, ["ios_ver"] = IosVer, ["changed"] = changed,
                ["wordGames"] = changed ? WordGames.DeepClone() : new JsonArray(), ["alerts"] = new JsonArray()
            });
        }

        JsonObject LoginRoute(JsonObject req, JsonNode data)
        {
            if (Str(data?["gsm"]) != TheParent.Gsm || Str(data?["password"]) != TheParent.Password)
                return Fail(401, "InvalidLogin", "gsm or password is wrong");
            Player me = Players.Find(p => p.Token != null && p.Token == Str(req["token"]));
            if (me != null) me.ParentId = TheParent.Id;
            return Ok(new JsonObject { ["id"] = TheParent.Id }, new JsonObject
            {
                ["commands"] = new JsonArray("USER_REFRESHED", "CHANNEL_REFRESHED"),
                ["user"] = new JsonObject { ["id"] = TheParent.Id, ["caption"] = TheParent.Caption, ["cover_url"] = TheParent.CoverUrl },
                ["channel"] = new JsonObject { ["id"] = TheParent.ChannelId, ["tag"] = TheParent.ChannelTag }
            });
        }

        JsonObject DailyRoute(Player me, JsonNode data)
        {
            if (data is not JsonArray days) return Fail(400, "BadRequest", "data must be a list of {off_time, score}");
            var parsed = new List<(DateTime, int)>();
            foreach (JsonNode d in days)
            {
                int? score = Int(d?["score"]);
                if (score == null || !DateTime.TryParseExact(Str(d["off_time"]), new[] { "yyyy-M-d HH:mm:ss", "yyyy-M-d" },
                        System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime day))
                    return Fail(400, "BadRequest", "off_time must read as a date, score as a number");
                parsed.Add((day.Date, score.Value));
            }
            foreach (var (day, score) in parsed)
                me.DailyScores[day] = Math.Max(me.DailyScores.GetValueOrDefault(day), score);
            return Ok(new JsonObject { ["count"] = parsed.Count });
        }

        /// <summary>Sum of the player's daily scores over today and the days-1 days before.</summary>
        int Period(Player p, int days)
        {
            DateTime today = DateTime.Now.Date;
            return p.DailyScores.Where(kv => kv.Key <= today && kv.Key > today.AddDays(-days)).Sum(kv => kv.Value);
        }

        /// <summary>All players ranked by score (ties by enrolment), the top rows, then the asking player's row when outside them.</summary>
        JsonArray Board(Player me, Func<Player, int> score, int limit, bool withMe)
        {
            var ranked = Players.OrderByDescending(score).ThenBy(p => p.Seq).ToList();
            var rows = new JsonArray();
            for (int i = 0; i < ranked.Count; i++)
                if (i < limit || (withMe && ranked[i] == me))
                    rows.Add(new JsonObject { ["title"] = ranked[i].Title, ["score"] = score(ranked[i]), ["order"] = i + 1, ["me"] = ranked[i] == me });
            return rows;
        }

        static JsonObject Ok(JsonNode data, JsonObject options = null) =>
            new JsonObject { ["success"] = true, ["data"] = data, ["options"] = options ?? new JsonObject() };

        static JsonObject Fail(int id, string code, string message) =>
            new JsonObject { ["success"] = false, ["data"] = null, ["error"] = new JsonObject { ["id"] = id, ["code"] = code, ["message"] = message }, ["options"] = new JsonObject() };

        static string Str(JsonNode n) => n is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null;

        static int? Int(JsonNode n)
        {
            if (n is not JsonValue v) return null;
            if (v.TryGetValue(out int i)) return i;
            if (v.TryGetValue(out double d)) return (int)d;
            return v.TryGetValue(out string s) && int.TryParse(s, out i) ? i : null;
        }
    }
}
