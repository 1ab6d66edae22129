// Stand-in for the app's kid statistics endpoints: computed from the stations, games, videos and downloads recorded for the child.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

public static partial class StubServer
{
    public sealed partial class Site
    {
        static readonly string[] Topics = { "english", "math", "facts of life" };

        /// <summary>The child's level for a topic; 0 means the subject is switched off.</summary>
        static int SubjectLevel(Child c, string topic)
        {
            return topic == "english" ? c.writing_reading : topic == "math" ? c.math : c.life;
        }

        static List<int> TopicStations(string topic)
        {
            return Enumerable.Range(1, StationCount).Where(n => (string)StationTemplate(n)["topic"] == topic).ToList();
        }

        /// <summary>Done stations of the topic in percent; -1 when the child does not learn it.</summary>
        static int Percent(Child c, string topic)
        {
            List<int> stations = TopicStations(topic);
            return SubjectLevel(c, topic) == 0 ? -1 : stations.Count(c.stationStars.ContainsKey) * 100 / Math.Max(1, stations.Count);
        }

        /// <summary>Records of the report interval ("week", "month" or a number of days; anything else keeps them all).</summary>
        static List<Dictionary<string, string>> InTime(List<Dictionary<string, string>> records, Dictionary<string, string> f)
        {
            string time = S(f, "time");
            int days = time == "week" ? 7 : time == "month" ? 30 : I(f, "time");
            DateTime from = DateTime.UtcNow.AddDays(-days);
            return records.Where(r => days <= 0 || !r.ContainsKey("recorded") || DateTime.Parse(r["recorded"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) >= from).ToList();
        }

        /// <summary>Watched records whose item is of the type ("video" or "audio").</summary>
        static List<Dictionary<string, string>> Watched(Child c, Dictionary<string, string> f, string type)
        {
            return InTime(c.videosWatched, f).Where(r => { JObject v = Item(I(r, "id")); return v != null && (string)v["type"] == type; }).ToList();
        }

        object StatisticsAll(Dictionary<string, string> f)
        {
            Child c = ChildOf(f, "id_child");
            JObject reply = Ok();
            reply["video_count"] = Watched(c, f, "video").Count;
            reply["audio_count"] = Watched(c, f, "audio").Count;
            reply["game_count"] = InTime(c.gamesPlayed, f).Count;
            reply["video_download"] = InTime(c.videosDownloaded, f).Count;
            reply["percent_english"] = Percent(c, "english");
            reply["percent_math"] = Percent(c, "math");
            reply["percent_facts_of_life"] = Percent(c, "facts of life");
            reply["station_count"] = c.stationStars.Count;
            reply["total_stations"] = StationCount;
            return reply;
        }

        /// <summary>One topic: its stations, and the counters of the learning path and of free play.</summary>
        object StatisticsTopic(Dictionary<string, string> f)
        {
            Child c = ChildOf(f, "id_child");
            string topic = S(f, "topic");
            if (!Topics.Contains(topic))
            {
                return Fail("Unknown topic");
            }
            List<int> stations = TopicStations(topic);
            List<Dictionary<string, string>> games = InTime(c.gamesPlayed, f), videos = Watched(c, f, "video"), songs = Watched(c, f, "audio");
            JObject reply = Ok();
            reply["percent"] = Math.Max(0, Percent(c, topic));
            reply["station_count"] = stations.Count(c.stationStars.ContainsKey);
            reply["total_stations"] = stations.Count;
            foreach (bool path in new[] { true, false })
            {
                Func<Dictionary<string, string>, bool> part = r => (S(r, "type") == "path") == path;
                reply[path ? "path" : "general"] = new JObject
                {
                    ["games_played"] = games.Count(part),
                    ["videos_played"] = videos.Count(part),
                    ["songs_played"] = songs.Count(part),
                    ["videos_downloaded"] = path ? 0 : InTime(c.videosDownloaded, f).Count,
                    ["subjects_count"] = Topics.Count(t => SubjectLevel(c, t) != 0),
                };
            }
            return reply;
        }

        static JObject PlayedItem(Dictionary<string, string> r)
        {
            JObject v = Item(I(r, "id"));
            return new JObject
            {
                ["id"] = I(r, "id"),
                ["fullName"] = v == null ? "" : v["fullName"],
                ["timeWatched"] = I(r, "time"),
                ["time"] = v == null ? "" : v["length"],
                ["addedValue"] = v == null ? "" : v["added_value"],
                ["thumbnail"] = v == null ? "" : v["thumbnail"],
            };
        }

        object StatisticsPlayed(Dictionary<string, string> f)
        {
            Child c = ChildOf(f, "id_child");
            JObject reply = Ok();
            reply["subjects"] = new JArray(Topics.Where(t => SubjectLevel(c, t) != 0).Select(t => new JObject { ["name"] = t }));
            reply["game_played"] = new JArray(InTime(c.gamesPlayed, f).GroupBy(r => S(r, "game")).Select(g => new JObject { ["game"] = g.Key, ["count"] = g.Count() }));
            reply["video_played"] = new JArray(Watched(c, f, "video").Select(PlayedItem));
            reply["song_played"] = new JArray(Watched(c, f, "audio").Select(PlayedItem));
            reply["video_downloaded"] = new JArray(InTime(c.videosDownloaded, f).Select(PlayedItem));
            return reply;
        }
    }
}
