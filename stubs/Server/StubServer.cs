// Stand-in for the app's HTTP server: a loopback HttpListener with in-memory accounts, children and devices; content comes from data/*.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static partial class StubServer
{
    /// <summary>The header names of ServerData's pair (key1, key2); a request without both gets 401.</summary>
    public const string HeaderName1 = "login";
    public const string HeaderName2 = "password";

    static readonly Dictionary<string, Site> sites = new Dictionary<string, Site>();
    static readonly object contentGate = new object();
    static JObject content;

    /// <summary>Folder of the content files, beside this assembly.</summary>
    public static string DataDir
    {
        get { return Path.Combine(Path.GetDirectoryName(typeof(StubServer).Assembly.Location), "data"); }
    }

    /// <summary>Starts a new server on 127.0.0.1 and a free port, seeded from data/accounts.json; returns its base URL ending in '/'.</summary>
    public static string Start()
    {
        return Start(true);
    }

    public static string Start(bool seedAccounts)
    {
        Site site = new Site();
        if (seedAccounts && File.Exists(Path.Combine(DataDir, "accounts.json")))
        {
            site.Seed(File.ReadAllText(Path.Combine(DataDir, "accounts.json")));
        }
        site.Open();
        lock (sites)
        {
            sites[site.BaseUrl] = site;
        }
        return site.BaseUrl;
    }

    /// <summary>The running server with this base URL (its state, for tests), or null.</summary>
    public static Site Get(string baseUrl)
    {
        lock (sites)
        {
            Site site;
            return sites.TryGetValue(baseUrl, out site) ? site : null;
        }
    }

    public static void Stop(string baseUrl)
    {
        Site site = Get(baseUrl);
        if (site == null)
        {
            return;
        }
        lock (sites)
        {
            sites.Remove(baseUrl);
        }
        site.Close();
    }

    public static Account AddAccount(string baseUrl, string email, string password, string firstName = "", string lastName = "")
    {
        return Get(baseUrl).AddAccount(email, password, firstName, lastName);
    }

    /// <summary>Adds the accounts of a JSON text shaped like data/accounts.json.</summary>
    public static void Seed(string baseUrl, string accountsJson)
    {
        Get(baseUrl).Seed(accountsJson);
    }

    /// <summary>All content files merged into one object, keyed by file name without ".json".</summary>
    internal static JObject Content
    {
        get
        {
            lock (sites)
            {
                if (content == null)
                {
                    JObject all = new JObject();
                    foreach (string file in Directory.GetFiles(DataDir, "*.json").OrderBy(f => f))
                    {
                        all[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file));
                    }
                    content = all;
                }
                return content;
            }
        }
    }

    /// <summary>A copy of one content value, e.g. C("app.config").</summary>
    internal static JToken C(string path)
    {
        JToken token = Content.SelectToken(path);
        return token == null ? null : token.DeepClone();
    }

    public sealed class Device
    {
        public string udid = "";
        public string name = "";
        public string model = "";
    }

    public sealed class Account
    {
        public int id;
        public string email;
        public string password;
        public string first_name = "";
        public string last_name = "";
        /// <summary>Sent as user.status at log-in ("free", "trial", "paying", ...); the subscription itself always answers unpaid.</summary>
        public string status = "free";
        public bool blocked;
        public int device_limit = 3;
        public int kids_limit = 4;
        public string access_token;
        public List<Device> devices = new List<Device>();
        public List<Child> children = new List<Child>();
        public List<Dictionary<string, string>> downloads = new List<Dictionary<string, string>>();
        public List<string> receipts = new List<string>();
    }

    public sealed class Child
    {
        public int id;
        public int parent_id;
        public string name = "";
        public int avatar_id = 1;
        public string gender = "boy";
        public string birthday = "2018-01-01";
        public int math = 1;
        public int writing_reading = 1;
        public int life = 1;
        public bool default_child;
        public int crowns;
        /// <summary>Best stars and crowns per station number; a station counts as done once it has an entry.</summary>
        public Dictionary<int, int> stationStars = new Dictionary<int, int>();
        public Dictionary<int, int> stationScores = new Dictionary<int, int>();
        /// <summary>Best stars per free-play level, keyed "game/id".</summary>
        public Dictionary<string, int> levelStars = new Dictionary<string, int>();
        public List<Dictionary<string, string>> gamesPlayed = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> videosWatched = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> videosDownloaded = new List<Dictionary<string, string>>();
    }

    /// <summary>One request as received, for tests.</summary>
    public sealed class Request
    {
        public string path;
        public Dictionary<string, string> form;
    }

    /// <summary>One running server: its listener and its in-memory state. Handlers run under Lock.</summary>
    public sealed partial class Site
    {
        public readonly object Lock = new object();
        public string BaseUrl { get; private set; }
        public readonly List<Account> Accounts = new List<Account>();
        /// <summary>Children asked for by an id that no account holds (the scripts send 1 when no child is chosen).</summary>
        public readonly Dictionary<int, Child> LooseChildren = new Dictionary<int, Child>();
        public readonly List<Request> Requests = new List<Request>();
        /// <summary>While set, every request fails with 503, as a server that is down.</summary>
        public bool Down;
        int nextAccountId = 1;
        int nextChildId = 101;
        HttpListener listener;

        public Account AddAccount(string email, string password, string firstName = "", string lastName = "")
        {
            lock (Lock)
            {
                Account a = new Account();
                a.id = nextAccountId++;
                a.email = email;
                a.password = password;
                a.first_name = firstName ?? "";
                a.last_name = lastName ?? "";
                Accounts.Add(a);
                return a;
            }
        }

        public Child AddChild(Account parent, string name, int avatarId = 1)
        {
            lock (Lock)
            {
                Child c = new Child();
                c.id = nextChildId++;
                c.parent_id = parent.id;
                c.name = name;
                c.avatar_id = avatarId;
                c.default_child = parent.children.Count == 0;
                parent.children.Add(c);
                return c;
            }
        }

        /// <summary>
        /// Adds accounts from JSON: {"accounts":[{"email","password","first_name","last_name","status",
        /// "blocked","device_limit","kids_limit","devices":[{"udid","name","model"}],"children":[{"name",
        /// "avatar_id","gender","birthday","math","writing_reading","life","crowns"}]}]}. Ids are given here.
        /// </summary>
        public void Seed(string accountsJson)
        {
            JObject root = JObject.Parse(accountsJson);
            lock (Lock)
            {
                foreach (JObject seed in root["accounts"] ?? new JArray())
                {
                    Account a = seed.ToObject<Account>();
                    a.id = nextAccountId++;
                    a.children = new List<Child>();
                    Accounts.Add(a);
                    foreach (JObject cs in seed["children"] ?? new JArray())
                    {
                        Child c = cs.ToObject<Child>();
                        c.id = nextChildId++;
                        c.parent_id = a.id;
                        c.default_child = a.children.Count == 0;
                        a.children.Add(c);
                    }
                }
            }
        }

        public Account FindAccount(string email)
        {
            lock (Lock)
            {
                return Accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));
            }
        }

        internal void Open()
        {
            for (int attempt = 0; ; attempt++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BaseUrl = "http://127.0.0.1:" + port + "/";
                listener = new HttpListener();
                listener.Prefixes.Add(BaseUrl);
                try
                {
                    listener.Start();
                    break;
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (attempt >= 20)
                    {
                        throw;
                    }
                }
            }
            Task.Run(Loop);
            OpenSmtp();
        }

        internal void Close()
        {
            smtp.Stop();
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                HttpListenerRequest req = ctx.Request;
                string path = req.Url.AbsolutePath.Trim('/');
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }

                if (Down)
                {
                    Write(ctx.Response, 503, "");
                    return;
                }
                if (path.Length == 0)
                {
                    // The reachability check's site, pointed here by GAME_HOST_MAP.
                    Write(ctx.Response, 200, "{}");
                    return;
                }
                if (path.StartsWith("media/"))
                {
                    Media(ctx.Response, path);
                    return;
                }

                Dictionary<string, string> form = ParseForm(req, body);
                Func<Dictionary<string, string>, object> handler;
                // A Hebrew build's server URL ends in "he/": the same endpoints, with the Hebrew texts.
                if (path.StartsWith("he/"))
                {
                    path = path.Substring(3);
                    form["language"] = "he";
                }
                if (!Handlers().TryGetValue(path, out handler))
                {
                    Write(ctx.Response, 404, "{\"success\":false,\"message\":\"not found\"}");
                    return;
                }
                if (string.IsNullOrEmpty(req.Headers[HeaderName1]) || string.IsNullOrEmpty(req.Headers[HeaderName2]))
                {
                    Write(ctx.Response, 401, "{\"success\":false,\"message\":\"unauthorized\"}");
                    return;
                }

                object reply;
                // Content tokens are shared by every site, so handlers of all sites take turns.
                lock (Lock)
                {
                    lock (contentGate)
                    {
                        Requests.Add(new Request { path = path, form = form });
                        reply = handler(form);
                    }
                }
                string json = JsonConvert.SerializeObject(reply, Formatting.None).Replace("{base}", BaseUrl);
                Write(ctx.Response, 200, json);
            }
            catch (Exception e)
            {
                try
                {
                    Write(ctx.Response, 500, JsonConvert.SerializeObject(new { success = false, message = e.Message }));
                }
                catch (Exception)
                {
                }
            }
        }

        static void Write(HttpListenerResponse res, int status, string json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            res.StatusCode = status;
            res.ContentType = "application/json; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.OutputStream.Close();
        }

        /// <summary>
        /// Files named in the content (images, songs, videos) answer a placeholder of their kind; a song or video
        /// is MediaBytes long, made from its path. The files of an item marked "missing_files" answer 404.
        /// </summary>
        static void Media(HttpListenerResponse res, string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            byte[] bytes;
            string type;
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                // A 1x1 white PNG.
                bytes = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
                type = "image/png";
            }
            else
            {
                int id;
                int.TryParse(Path.GetFileNameWithoutExtension(path).Split('_')[0], out id);
                JToken item = (Content.SelectToken("media.items") as JArray).FirstOrDefault(v => (int)v["id"] == id);
                if (item == null || (bool?)item["missing_files"] == true)
                {
                    Write(res, 404, "{\"success\":false,\"message\":\"not found\"}");
                    return;
                }
                bytes = MediaBytes(path);
                type = ext == ".mp3" ? "audio/mpeg" : "video/mp4";
            }
            res.StatusCode = 200;
            res.ContentType = type;
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.OutputStream.Close();
        }

        /// <summary>Length of every song and video file.</summary>
        public const int MediaLength = 2000000;

        /// <summary>The bytes the server sends for a song or video path: MediaLength of them, the same for the same path.</summary>
        public static byte[] MediaBytes(string path)
        {
            int seed = 0;
            foreach (char c in path)
            {
                seed = seed * 31 + c;
            }
            byte[] bytes = new byte[MediaLength];
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        /// <summary>Query fields, then urlencoded or multipart body fields.</summary>
        static Dictionary<string, string> ParseForm(HttpListenerRequest req, byte[] body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            ParseUrlEncoded(req.Url.Query.TrimStart('?'), form);
            string contentType = req.ContentType ?? "";
            if (contentType.StartsWith("multipart/form-data"))
            {
                string boundary = contentType.Split(new[] { "boundary=" }, StringSplitOptions.None).Last().Trim('"');
                string text = Encoding.UTF8.GetString(body);
                foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
                {
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    int nameAt = part.IndexOf("name=\"", StringComparison.Ordinal);
                    if (split < 0 || nameAt < 0 || nameAt > split)
                    {
                        continue;
                    }
                    string name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
                    string value = part.Substring(split + 4);
                    if (value.EndsWith("\r\n"))
                    {
                        value = value.Substring(0, value.Length - 2);
                    }
                    form[name] = value;
                }
            }
            else
            {
                ParseUrlEncoded(Encoding.UTF8.GetString(body), form);
            }
            return form;
        }

        static void ParseUrlEncoded(string text, Dictionary<string, string> form)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                // A field sent twice keeps its first value.
                if (!form.ContainsKey(name))
                {
                    form[name] = value;
                }
            }
        }
    }
}
