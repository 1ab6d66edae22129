// Stand-in for the app's server endpoints: each path that ServerData names, answered from the in-memory state and the content files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

public static partial class StubServer
{
    public sealed partial class Site
    {
        readonly Dictionary<string, Func<Dictionary<string, string>, object>> handlers;

        public Site()
        {
            handlers = new Dictionary<string, Func<Dictionary<string, string>, object>>
            {
                // start-up and texts
                { "appVersion", AppVersion },
                { "config", f => Merge(Ok(), C("app.config")) },
                { "textsBackend", f => Merge(Ok(), C(S(f, "language") == "he" ? "texts_he" : "texts")) },
                { "faqText", f => Merge(Ok(), C("help.faq")) },
                { "curriculumText", f => Merge(Ok(), C("help.curriculum")) },
                { "termsBackend", f => Merge(Ok(), C("help.terms")) },
                { "policyBackend", f => Merge(Ok(), C("help.privacy")) },
                { "getSubscriptionTerms", f => With(Ok(), "terms", C("help.subscription_terms")) },
                { "servSettings", f => With(Ok(), "settings", C("app.settings")) },
                // account
                { "login", Login },
                { "facebookLogIn", FacebookLogIn },
                { "facebookRegistration", FacebookRegistration },
                { "serverReg", ServerReg },
                { "validateMail", ValidateMail },
                { "resetPassword", ResetPassword },
                { "logout", Logout },
                { "userDevices", UserDevices },
                { "delete_userDevice", DeleteUserDevice },
                { "getDevicesID", GetDevicesID },
                // children
                { "createChild", CreateChild },
                { "changeAvatar", ChangeAvatar },
                { "resetPath", ResetPath },
                { "getStatistics", StatisticsAll },
                { "getTopicStatistics", StatisticsTopic },
                { "getPlayedStatistics", StatisticsPlayed },
                // path and games
                { "getStations", f => Stations(ChildOf(f, "id_child")) },
                { "getAStationTask", StationTask },
                { "gameLevels", GameLevels },
                { "sendGamePlayed", f => Record(ChildOf(f, "id_child").gamesPlayed, f) },
                // videos and songs
                { "topVideos", TopVideos },
                { "getRecomended", Recommended },
                { "getMedia", f => With(Ok(), "categories", Categories(Items(f).ToList(), v => (string)v["category"])) },
                { "getSeries", GetSeries },
                { "getMediaSeries", MediaSeries },
                { "getBannerData", BannerData },
                { "sendWatchedVideo", f => Record(ChildOf(f, "id_child").videosWatched, f) },
                { "getDownloadsPages", DownloadsPages },
                { "downloads", Download },
                { "sendVideoDownloaded", f => Record(ChildOf(f, "id_child").videosDownloaded, f) },
                // notifications
                { "getNotifications", f => With(Ok(), "notifications", C("notifications.notifications")) },
                { "clickedNotification", f => With(Ok(), "status", "") },
                { "skippedNotification", f => With(Ok(), "status", "") },
                // subscription: always unpaid, receipts refused
                { "getSubscriptionStatus", SubscriptionStatus },
                { "getSubscriptionButton", f => With(Ok(), "showButton", C("app.subscription_button")) },
                { "sendReceipt", SendReceipt },
            };
        }

        Dictionary<string, Func<Dictionary<string, string>, object>> Handlers()
        {
            return handlers;
        }

        /// <summary>The lowest build the app may run; an older build_version gets version_status 0 (update pop-up). From data/app.json, for tests to raise.</summary>
        public string MinAppVersion = (string)C("app.version.min_version");

        object AppVersion(Dictionary<string, string> f)
        {
            Version build, min;
            bool old = Version.TryParse(S(f, "build_version"), out build) && Version.TryParse(MinAppVersion, out min) && build < min;
            return With(Merge(Ok(), C("app.version")), "version_status", old ? 0 : 1);
        }

        // ---------- reply helpers

        static JObject Ok()
        {
            return new JObject { ["success"] = true, ["message"] = "" };
        }

        static JObject Fail(string message)
        {
            return new JObject { ["success"] = false, ["message"] = message };
        }

        static JObject With(JObject o, string key, object value)
        {
            o[key] = value == null ? JValue.CreateNull() : value as JToken ?? JToken.FromObject(value);
            return o;
        }

        static JObject Merge(JObject o, JToken extra)
        {
            if (extra is JObject e)
            {
                foreach (JProperty p in e.Properties())
                {
                    o[p.Name] = p.Value;
                }
            }
            return o;
        }

        static string S(Dictionary<string, string> f, string key)
        {
            string v;
            return f.TryGetValue(key, out v) && v != null ? v : "";
        }

        /// <summary>An int field; a decimal or culture-formatted number is cut to its whole part.</summary>
        static int I(Dictionary<string, string> f, string key, int fallback = 0)
        {
            string v = S(f, key).Trim();
            int i;
            if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            {
                return i;
            }
            double d;
            if (double.TryParse(v.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return (int)d;
            }
            return fallback;
        }

        static bool ValidEmail(string email)
        {
            int at = email.IndexOf('@');
            return at > 0 && at == email.LastIndexOf('@') && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".") && !email.Contains(" ");
        }

        static JObject Record(List<Dictionary<string, string>> list, Dictionary<string, string> f)
        {
            list.Add(new Dictionary<string, string>(f) { ["recorded"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) });
            return With(Ok(), "status", "");
        }

        // ---------- lookups

        Account AccountOf(Dictionary<string, string> f, params string[] keys)
        {
            foreach (string key in keys)
            {
                int id = I(f, key);
                Account a = Accounts.FirstOrDefault(x => x.id == id);
                if (a != null)
                {
                    return a;
                }
            }
            return null;
        }

        Account AccountByEmail(string email)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        Child FindChild(int id)
        {
            return Accounts.SelectMany(a => a.children).FirstOrDefault(c => c.id == id);
        }

        /// <summary>The child of that id; an id no account holds gets a loose child of its own, so path and game calls still work.</summary>
        Child ChildOf(Dictionary<string, string> f, string key)
        {
            int id = I(f, key);
            Child c = FindChild(id);
            if (c == null && !LooseChildren.TryGetValue(id, out c))
            {
                c = new Child { id = id, name = "" };
                LooseChildren[id] = c;
            }
            return c;
        }

        static JObject UserJson(Account a, bool withPassword = false)
        {
            return new JObject
            {
                ["id"] = a == null ? 0 : a.id,
                ["email"] = a == null ? "" : a.email,
                ["pwd"] = a != null && withPassword ? a.password : "",
                ["status"] = a == null ? "" : a.status,
                ["first_name"] = a == null ? "" : a.first_name,
                ["last_name"] = a == null ? "" : a.last_name,
                ["expiration_date"] = "",
            };
        }

        // ---------- account

        object Login(Dictionary<string, string> f)
        {
            Account a = AccountByEmail(S(f, "email"));
            if (a == null || a.password != S(f, "password"))
            {
                return With(With(Fail("Wrong email or password"), "error_message", "Wrong email or password"), "user", UserJson(null));
            }
            return SignIn(a, f);
        }

        /// <summary>Registers the device of the request; a new device beyond the account's limit answers limit=true.</summary>
        JObject SignIn(Account a, Dictionary<string, string> f)
        {
            if (a.blocked)
            {
                return With(Fail("user blocked"), "user", UserJson(a));
            }
            string udid = S(f, "udid");
            if (!a.devices.Any(d => d.udid == udid))
            {
                if (a.devices.Count >= a.device_limit)
                {
                    JObject limit = With(With(Ok(), "limit", true), "user", UserJson(a));
                    limit["message"] = "Devices limit reached";
                    return With(limit, "devices_list", a.devices.Select(d => d.name).ToArray());
                }
                a.devices.Add(new Device { udid = udid, name = S(f, "device_name"), model = S(f, "device_model") });
            }
            return With(With(Ok(), "limit", false), "user", UserJson(a));
        }

        object FacebookLogIn(Dictionary<string, string> f)
        {
            Account a = AccountByEmail(S(f, "email"));
            if (a == null || string.IsNullOrEmpty(S(f, "access_token")))
            {
                return With(Fail("User not found"), "user", UserJson(null));
            }
            return SignIn(a, f);
        }

        object FacebookRegistration(Dictionary<string, string> f)
        {
            string email = S(f, "email");
            if (!ValidEmail(email) || string.IsNullOrEmpty(S(f, "access_token")))
            {
                return With(Fail("Validation error"), "user", UserJson(null));
            }
            if (AccountByEmail(email) != null)
            {
                return With(Fail("Email already in use"), "user", UserJson(null));
            }
            Account a = AddAccount(email, Guid.NewGuid().ToString("N").Substring(0, 10), S(f, "first_name"), S(f, "last_name"));
            a.access_token = S(f, "access_token");
            return With(Ok(), "user", UserJson(a));
        }

        object ServerReg(Dictionary<string, string> f)
        {
            string method = S(f, "method");
            if (method == "get")
            {
                Account a = AccountOf(f, "user_id", "id_user");
                return a == null ? Fail("User not found") : With(Ok(), "user", UserJson(a));
            }
            if (method == "default")
            {
                int n = nextAccountId;
                Account a = AddAccount("solrevex_" + n + "@guest.example", "guest" + n + Guid.NewGuid().ToString("N").Substring(0, 6));
                return With(Ok(), "user", UserJson(a, true));
            }
            if (method != "store")
            {
                return Fail("Unknown method");
            }

            string email = S(f, "email").Trim();
            string password = S(f, "password");
            Account self = AccountOf(f, "id_user");
            if (!ValidEmail(email))
            {
                return With(With(Fail("Invalid email"), "error_message", "Invalid email"), "user", UserJson(null));
            }
            Account owner = AccountByEmail(email);
            if (owner != null && owner != self)
            {
                return With(With(Fail("Email already in use"), "error_message", "Email already in use"), "user", UserJson(null));
            }
            // A validation error's message is a text key: the scripts show GetTextForKey(message).
            if (password.Length < 6)
            {
                return With(With(Fail("weak_password"), "error_message", "Validation error!"), "user", UserJson(null));
            }
            if (self == null)
            {
                self = AddAccount(email, password, S(f, "first_name"), S(f, "last_name"));
            }
            else
            {
                self.email = email;
                self.password = password;
                self.first_name = S(f, "first_name");
                self.last_name = S(f, "last_name");
            }
            return With(Ok(), "user", UserJson(self));
        }

        object ValidateMail(Dictionary<string, string> f)
        {
            string email = S(f, "email").Trim();
            if (!ValidEmail(email))
            {
                return With(Fail("Invalid email"), "error_code", 1);
            }
            Account owner = AccountByEmail(email);
            if (owner != null && owner.id != I(f, "id_parent"))
            {
                return With(Fail("Email already in use"), "error_code", 2);
            }
            return With(Ok(), "error_code", 0);
        }

        object ResetPassword(Dictionary<string, string> f)
        {
            string email = S(f, "email").Trim();
            if (!ValidEmail(email))
            {
                return Fail("Validation error. Please sent the email");
            }
            Account a = AccountByEmail(email);
            if (a == null)
            {
                return Fail("User with such email didn't exist");
            }
            if (a.blocked)
            {
                return Fail("user blocked");
            }
            return With(Ok(), "resetLinkSet", true);
        }

        object Logout(Dictionary<string, string> f)
        {
            Account a = AccountOf(f, "id_parent");
            if (a == null)
            {
                return Fail("User not found");
            }
            a.devices.RemoveAll(d => d.udid == S(f, "udid"));
            return Ok();
        }

        object UserDevices(Dictionary<string, string> f)
        {
            Account a = AccountOf(f, "id_user", "id_parent");
            if (a == null)
            {
                return Fail("User not found");
            }
            return With(Ok(), "logged_devices", a.devices.Select(d => new { device_udid = d.udid, device_name = d.name, device_model = d.model }).ToArray());
        }

        object DeleteUserDevice(Dictionary<string, string> f)
        {
            Account a = AccountOf(f, "id_parent");
            if (a == null || a.devices.RemoveAll(d => d.udid == S(f, "device_udid")) == 0)
            {
                return Fail("Device not found");
            }
            return Ok();
        }

        object GetDevicesID(Dictionary<string, string> f)
        {
            Account a = AccountOf(f, "id_user");
            if (a == null)
            {
                return Fail("User not found");
            }
            return With(Ok(), "devices", a.devices.Select(d => d.udid).ToArray());
        }

        // ---------- children

        JObject ChildJson(Child c)
        {
            return new JObject
            {
                ["id"] = c.id,
                ["parent_id"] = c.parent_id.ToString(),
                ["name"] = c.name,
                ["birthday"] = c.birthday,
                ["math"] = c.math.ToString(),
                ["writing_reading"] = c.writing_reading.ToString(),
                ["life"] = c.life.ToString(),
                ["avatar_id"] = c.avatar_id,
                ["gender"] = c.gender,
                ["current_station"] = CurrentStation(c),
                ["crowns"] = c.crowns,
                ["default_child"] = c.default_child,
            };
        }

        /// <summary>"2015-7-1" or "2015-07-01" → "2015-07-01"; anything else keeps the old value.</summary>
        static string Birthday(string text, string old)
        {
            string[] parts = text.Split('-');
            int y, m, d;
            if (parts.Length == 3 && int.TryParse(parts[0], out y) && int.TryParse(parts[1], out m) && int.TryParse(parts[2], out d)
                && y > 1900 && m >= 1 && m <= 12 && d >= 1 && d <= DateTime.DaysInMonth(y, m))
            {
                return new DateTime(y, m, d).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            return old;
        }

        object CreateChild(Dictionary<string, string> f)
        {
            string method = S(f, "method");
            Account a = AccountOf(f, "parent_id");
            if (a != null && a.blocked)
            {
                return Fail("user blocked");
            }

            if (method == "delete")
            {
                Child gone = FindChild(I(f, "child_id"));
                if (gone == null)
                {
                    return Fail("Child not found");
                }
                Accounts.First(x => x.id == gone.parent_id).children.Remove(gone);
                return Ok();
            }
            if (a == null)
            {
                return With(With(Fail("User not found"), "count", 0), "childs", new JArray());
            }

            JObject reply;
            if (method == "list")
            {
                reply = Ok();
                reply["count"] = a.children.Count;
                reply["childs"] = new JArray(a.children.Select(ChildJson));
            }
            else if (method == "get")
            {
                Child c = a.children.FirstOrDefault(x => x.id == I(f, "child_id"));
                if (c == null)
                {
                    return Fail("Child not found");
                }
                reply = With(Ok(), "child", ChildJson(c));
            }
            else if (method == "default")
            {
                Child c = a.children.FirstOrDefault(x => x.default_child) ?? a.children.FirstOrDefault();
                if (c == null)
                {
                    c = AddChild(a, (string)Content.SelectToken("app.default_child_name") ?? "Kid", (int?)Content.SelectToken("app.config.default_avatar") ?? 1);
                }
                reply = With(Ok(), "child", ChildJson(c));
            }
            else if (method == "store")
            {
                Child c;
                if (f.ContainsKey("child_id"))
                {
                    c = a.children.FirstOrDefault(x => x.id == I(f, "child_id"));
                    if (c == null)
                    {
                        return Fail("Child not found");
                    }
                }
                else if (a.children.Count >= a.kids_limit)
                {
                    reply = Fail("Was reached the limit for kids");
                    reply["kids_limit"] = a.kids_limit;
                    reply["can_add_new_kid"] = false;
                    return reply;
                }
                else
                {
                    c = AddChild(a, "");
                }
                c.name = S(f, "name");
                c.avatar_id = I(f, "avatar_id", c.avatar_id);
                c.gender = S(f, "gender") == "girl" ? "girl" : "boy";
                c.math = I(f, "math", c.math);
                c.writing_reading = I(f, "writing_reading", c.writing_reading);
                c.life = I(f, "life", c.life);
                c.birthday = Birthday(S(f, "birthday"), c.birthday);
                reply = With(Ok(), "child", ChildJson(c));
            }
            else
            {
                return Fail("Unknown method");
            }
            reply["kids_limit"] = a.kids_limit;
            reply["can_add_new_kid"] = a.children.Count < a.kids_limit;
            return reply;
        }

        object ChangeAvatar(Dictionary<string, string> f)
        {
            Child c = ChildOf(f, "id_child");
            c.avatar_id = I(f, "id_avatar", c.avatar_id);
            return With(Ok(), "status", "");
        }

        object ResetPath(Dictionary<string, string> f)
        {
            Child c = ChildOf(f, "id_child");
            c.stationStars.Clear();
            c.stationScores.Clear();
            return Ok();
        }

        // ---------- learning path

        static JArray Cycle
        {
            get { return (JArray)Content.SelectToken("path.cycle"); }
        }

        static int StationCount
        {
            get { return (int)Content.SelectToken("path.count"); }
        }

        static JObject StationTemplate(int number)
        {
            return (JObject)Cycle[(Math.Max(number, 1) - 1) % Cycle.Count];
        }

        /// <summary>The first station not yet done (each done station opens the next).</summary>
        static int CurrentStation(Child c)
        {
            int n = 1;
            while (n < StationCount && c.stationStars.ContainsKey(n))
            {
                n++;
            }
            return n;
        }

        JObject Stations(Child c)
        {
            Account a = Accounts.FirstOrDefault(x => x.id == c.parent_id);
            if (a != null && a.blocked)
            {
                return Fail("user blocked");
            }
            string status = a == null ? "free" : a.status;
            JArray list = new JArray();
            for (int n = 1; n <= StationCount; n++)
            {
                JObject t = StationTemplate(n);
                int stars;
                c.stationStars.TryGetValue(n, out stars);
                list.Add(new JObject
                {
                    ["station_number"] = n,
                    ["game"] = (int?)t["game"] ?? 0,
                    ["topic"] = t["topic"],
                    ["type"] = t["type"],
                    ["closed"] = n > 1 && !c.stationStars.ContainsKey(n - 1),
                    ["subject"] = t["subject"],
                    ["id"] = n,
                    ["stars"] = stars,
                    ["title"] = t["title"],
                });
            }
            JObject reply = Ok();
            reply["user_status"] = status;
            if (status == "trial")
            {
                reply["trial_number_of_stations"] = C("path.trial_number_of_stations");
            }
            reply["stations"] = list;
            reply["crowns"] = c.crowns;
            reply["close_all_stations"] = false;
            return reply;
        }

        object StationTask(Dictionary<string, string> f)
        {
            Child c = ChildOf(f, "id_child");
            int number = I(f, "id", I(f, "number", 1));
            if (number < 1 || number > StationCount)
            {
                return Fail("Station not found");
            }
            JObject t = StationTemplate(number);
            if (S(f, "method") == "set")
            {
                int stars = Math.Max(0, Math.Min(3, I(f, "stars")));
                int score = Math.Max(0, I(f, "score"));
                int oldStars, oldScore;
                c.stationStars.TryGetValue(number, out oldStars);
                c.stationScores.TryGetValue(number, out oldScore);
                c.stationStars[number] = Math.Max(oldStars, stars);
                if (score > oldScore)
                {
                    c.stationScores[number] = score;
                    c.crowns += score - oldScore;
                }
                return Stations(c);
            }
            if ((string)t["type"] == "video")
            {
                JObject v = Item((int)t["video"]);
                JObject station = v == null ? new JObject() : new JObject
                {
                    ["id"] = v["id"], ["name"] = v["name"], ["description"] = v["description"], ["description_min"] = v["description"],
                    ["length"] = v["length"], ["thumbnail"] = v["thumbnail"], ["image"] = v["image"],
                    ["stream_main_link"] = v["stream_main_link"], ["stream_alternative_link"] = v["stream_alternative_link"], ["type"] = v["type"],
                    ["download_sd"] = v["download_sd"], ["download_hd"] = v["download_hd"], ["download_full_hd"] = v["download_full_hd"],
                };
                return With(Ok(), "station", station);
            }
            JObject level = Level(GameName((int)t["game"]), (int?)t["level"] ?? 1);
            return level == null ? Fail("Task not found") : Merge(Ok(), level["task"]);
        }

        static string GameName(int game)
        {
            string[] names = { "", "falling-balls", "math-puzzle", "word-puzzle", "abc-trace", "123-trace", "shape", "math-count", "snow-word", "block-light" };
            return game > 0 && game < names.Length ? names[game] : "";
        }

        // ---------- free-play games

        /// <summary>The scripts name one game both "block_light" and "block-light".</summary>
        static JArray Levels(string game)
        {
            return Content.SelectToken("games['" + game.Replace('_', '-') + "']") as JArray;
        }

        static JObject Level(string game, int id)
        {
            JArray levels = Levels(game);
            return levels == null ? null : levels.OfType<JObject>().FirstOrDefault(l => (int)l["id"] == id);
        }

        object GameLevels(Dictionary<string, string> f)
        {
            string game = S(f, "game").Replace('_', '-');
            string method = S(f, "method");
            if (Levels(game) == null)
            {
                return Fail("Unknown game");
            }
            Child c = ChildOf(f, "id_child");
            if (method == "get")
            {
                JObject level = Level(game, I(f, "id"));
                return level == null ? Fail("Task not found") : Merge(Ok(), level["task"].DeepClone());
            }
            if (method == "set")
            {
                string key = game + "/" + I(f, "id");
                int old;
                c.levelStars.TryGetValue(key, out old);
                c.levelStars[key] = Math.Max(old, Math.Max(0, Math.Min(3, I(f, "stars"))));
                return Ok();
            }
            JArray tasks = new JArray();
            foreach (JObject l in Levels(game).OfType<JObject>())
            {
                int stars;
                c.levelStars.TryGetValue(game + "/" + (int)l["id"], out stars);
                tasks.Add(new JObject { ["id"] = l["id"], ["name"] = l["name"], ["stars"] = stars, ["opened"] = l["opened"] });
            }
            return With(Ok(), "tasks", tasks);
        }

        // ---------- videos and songs

        /// <summary>A content item with every field the reply classes read; links point at this server's media/ path.</summary>
        static JObject Item(JObject v)
        {
            int id = (int)v["id"];
            JObject serie = (Content.SelectToken("media.series") as JArray).OfType<JObject>().FirstOrDefault(s => (int)s["id"] == (int)v["serie_id"]);
            string serieName = serie == null ? "" : (string)serie["name"];
            string ext = (string)v["type"] == "audio" ? ".mp3" : ".mp4";
            string folder = (string)v["type"] == "audio" ? "{base}media/songs/" : "{base}media/videos/";
            return new JObject
            {
                ["id"] = id,
                ["name"] = v["name"],
                ["description"] = v["description"],
                ["length"] = v["length"],
                ["thumbnail"] = "{base}media/images/item" + id + ".png",
                ["image"] = "{base}media/images/item" + id + ".png",
                ["promoted_image"] = "{base}media/images/promo" + id + ".png",
                ["stream_main_link"] = folder + id + ext,
                ["stream_alternative_link"] = folder + id + "_sd" + ext,
                ["download_backup_url"] = folder + id + "_backup" + ext,
                ["download_sd"] = folder + id + "_sd" + ext,
                ["download_hd"] = folder + id + "_hd" + ext,
                ["download_full_hd"] = folder + id + "_fullhd" + ext,
                ["added_value"] = v["added_value"] ?? "",
                ["episode_number"] = v["episode_number"] ?? "",
                ["season"] = v["season"] ?? "",
                ["serie"] = serieName,
                ["serie_id"] = v["serie_id"],
                ["downloadable"] = v["downloadable"] ?? 1,
                ["fullName"] = serieName + "|" + (string)v["name"],
                ["accessible"] = v["accessible"] ?? 1,
                ["show"] = v["show"] ?? true,
                ["a_name"] = serieName + " - " + (string)v["name"],
                ["type"] = v["type"],
                ["category"] = v["category"],
            };
        }

        static JObject Item(int id)
        {
            JObject v = (Content.SelectToken("media.items") as JArray).OfType<JObject>().FirstOrDefault(x => (int)x["id"] == id);
            return v == null ? null : Item(v);
        }

        /// <summary>Items of the request's type: "audio" gives songs, anything else videos.</summary>
        static IEnumerable<JObject> Items(Dictionary<string, string> f)
        {
            string type = S(f, "type") == "audio" ? "audio" : "video";
            return (Content.SelectToken("media.items") as JArray).OfType<JObject>().Where(v => (string)v["type"] == type).Select(Item);
        }

        static JArray Categories(List<JObject> items, Func<JObject, string> group)
        {
            JArray list = new JArray();
            foreach (string name in items.Select(group).Distinct())
            {
                list.Add(new JObject
                {
                    ["name"] = name,
                    ["title_color"] = Content.SelectToken("media.title_color"),
                    ["videos"] = new JArray(items.Where(v => group(v) == name).Take(101)),
                });
            }
            return list;
        }

        object TopVideos(Dictionary<string, string> f)
        {
            HashSet<int> top = new HashSet<int>(Content.SelectToken("media.top").Values<int>());
            return With(Ok(), "videos", new JArray(Items(f).Where(v => top.Contains((int)v["id"]))));
        }

        object Recommended(Dictionary<string, string> f)
        {
            HashSet<int> rec = new HashSet<int>(Content.SelectToken("media.recommended").Values<int>());
            JObject reply = Ok();
            reply["name"] = C("media.recommended_title");
            reply["title_color"] = C("media.title_color");
            reply["videos"] = new JArray(Items(f).Where(v => rec.Contains((int)v["id"])));
            return reply;
        }

        object GetSeries(Dictionary<string, string> f)
        {
            string type = S(f, "type") == "audio" ? "audio" : "video";
            JArray series = new JArray((Content.SelectToken("media.series") as JArray).OfType<JObject>()
                .Where(s => (string)s["type"] == type)
                .Select(s => new JObject { ["id"] = s["id"], ["image"] = "{base}media/images/series" + (int)s["id"] + ".png", ["name"] = s["name"] }));
            return With(Ok(), "series", series);
        }

        object MediaSeries(Dictionary<string, string> f)
        {
            int serie = I(f, "id_serie");
            List<JObject> items = (Content.SelectToken("media.items") as JArray).OfType<JObject>()
                .Where(v => (int)v["serie_id"] == serie).Select(Item).ToList();
            return With(Ok(), "categories", Categories(items, v => "Season " + ((string)v["season"] == "" ? "1" : (string)v["season"])));
        }

        object BannerData(Dictionary<string, string> f)
        {
            JObject s = (Content.SelectToken("media.series") as JArray).OfType<JObject>().FirstOrDefault(x => (int)x["id"] == I(f, "id_serie"));
            if (s == null)
            {
                return Fail("Series not found");
            }
            int id = (int)s["id"];
            JObject banner = new JObject
            {
                ["title"] = s["name"],
                ["description"] = s["description"],
                ["color"] = s["color"],
                ["title_color"] = s["title_color"],
                ["description_color"] = s["description_color"],
                ["page_image"] = "{base}media/images/banner" + id + ".png",
                ["background_image"] = "{base}media/images/background" + id + ".png",
            };
            return With(With(Ok(), "hide", false), "serie", banner);
        }

        static JObject DownloadItem(JObject v)
        {
            return new JObject
            {
                ["fileId"] = v["id"],
                ["episodeName"] = v["name"],
                ["seriesName"] = v["serie"],
                ["episodeLength"] = v["length"],
                ["shortDescription"] = v["description"],
                ["longDescription"] = v["description"],
                ["thumbnailLink"] = v["thumbnail"],
                ["downloadLink"] = v["download_hd"],
                ["download_backup_url"] = v["download_backup_url"],
                ["streamMainLink"] = v["stream_main_link"],
                ["streamAlternativeLink"] = v["stream_alternative_link"],
                ["downloadable"] = v["downloadable"],
                ["offlineAvailable"] = Content.SelectToken("media.offline_hours"),
                ["fullName"] = v["fullName"],
                ["accessible"] = v["accessible"],
                ["show"] = v["show"],
                ["a_name"] = v["a_name"],
                ["type"] = v["type"],
                ["download_sd"] = v["download_sd"],
                ["download_hd"] = v["download_hd"],
                ["download_full_hd"] = v["download_full_hd"],
                ["completed"] = false,
            };
        }

        object DownloadsPages(Dictionary<string, string> f)
        {
            List<JObject> all = (Content.SelectToken("media.items") as JArray).OfType<JObject>()
                .Where(v => ((int?)v["downloadable"] ?? 1) == 1).Select(Item).ToList();
            int size = (int)Content.SelectToken("media.page_size");
            int page = Math.Max(0, I(f, "page"));
            int pages = Math.Max(1, (all.Count + size - 1) / size);
            JObject reply = Ok();
            reply["pageCount"] = pages;
            reply["load_more_btn"] = page + 1 < pages;
            reply["videos"] = new JArray(all.Skip(page * size).Take(size).Select(DownloadItem));
            return reply;
        }

        object Download(Dictionary<string, string> f)
        {
            JObject v = Item(I(f, "video_id"));
            if (v == null || (int)v["downloadable"] != 1)
            {
                return Fail("Video not found");
            }
            Account a = AccountOf(f, "parent_id");
            if (a != null)
            {
                a.downloads.Add(new Dictionary<string, string>(f));
            }
            return Merge(Ok(), DownloadItem(v));
        }

        // ---------- subscription

        object SubscriptionStatus(Dictionary<string, string> f)
        {
            Account a = AccountOf(f, "id_parent");
            if (a == null)
            {
                return Fail("User not found");
            }
            if (a.blocked)
            {
                return Fail("user blocked");
            }
            JObject parent = new JObject
            {
                ["id"] = a.id,
                ["id_c"] = "",
                ["email"] = a.email,
                ["status"] = 0,
                ["first_name"] = a.first_name,
                ["next_payment"] = "",
                ["show_subscribe_button"] = true,
            };
            return With(Ok(), "parent", parent);
        }

        object SendReceipt(Dictionary<string, string> f)
        {
            Account a = AccountOf(f, "id_parent");
            if (a != null)
            {
                a.receipts.Add(S(f, "recipe"));
            }
            return With(Fail("Receipt refused"), "status", "invalid");
        }
    }
}
