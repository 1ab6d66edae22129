/*
 * Shows one kid's statistics by starting three requests at once: the kid's name, the summary
 * figures and the lists of played items. Each request goes through Request, which adds the
 * server's extra headers and, unless the caller gives a form, sends idKid, currentTopic and
 * currentTime. ConnectionFailed and then NotSuccess check each response; either one ends that
 * coroutine and leaves its part of the page as it was. Rows spawned for played items are kept in
 * blocks, so the next build can remove them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parents' zone page with one kid's statistics: the learning path by subject (or one topic),
/// and what the kid played, watched, listened to and downloaded. A deep link sets the kid, topic
/// and time; the page is built each time it opens.
/// </summary>
public class Statistics : MonoBehaviour
{
    public int idKid;
    public string currentTopic;
    public string currentTime;

    public Text kidName;
    public LevelCompletion levelCompletion;
    public Text videos_text;
    public Text songs_text;
    public Text games_text;
    public Text downloads_text;

    public GameObject gameBlock_prefab;
    public GameObject videoBlock_prefab;
    public RectTransform gamesContent;
    public RectTransform videosContent;
    public RectTransform songsContent;
    public RectTransform downloadsContent;

    /// <summary>
    /// Every row made by Spawn is added here, so IGetPlayed can destroy the previous build's rows
    /// before it adds new ones.
    /// </summary>
    private List<GameObject> blocks = new List<GameObject>();

    /// <summary>
    /// Rebuilds with whatever idKid already holds, so the kid must be set before the object is
    /// enabled, or BuildStatistics must be called directly.
    /// </summary>
    void OnEnable()
    {
        BuildStatistics(idKid);
    }

    public void BuildStatistics(int kidId)
    {
        idKid = kidId;
        // The kid form opened from this page edits and resets the kid shown here.
        Curriculum.childId = kidId;

        // Stops the coroutines of an earlier build that are still waiting, so their late answers
        // cannot overwrite this kid's texts or add rows to the new lists. The three requests below
        // then run side by side, and they can finish in any order.
        StopAllCoroutines();
        StartCoroutine(IGetKid());
        StartCoroutine(IGetStatistics());
        StartCoroutine(IGetPlayed());
    }

    /// <summary>
    /// A request with the two extra headers; by default it names the kid, the topic and the report
    /// interval.
    /// </summary>
    WWW Request(string endpoint, WWWForm form = null)
    {
        // Only requests without their own form get these fields. IGetKid passes its own form, so
        // it sends no topic or time. A null topic or time is sent as an empty string.
        if (form == null)
        {
            form = new WWWForm();
            form.AddField("id_child", idKid);
            form.AddField("topic", currentTopic ?? string.Empty);
            form.AddField("time", currentTime ?? string.Empty);
        }

        // Both extra headers go into the dictionary taken from the form. The form's data is then
        // posted to serverURL followed by the endpoint path.
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        return new WWW(ServerData.Instance.serverURL + endpoint, form.data, headers);
    }

    bool ConnectionFailed(WWW www)
    {
        // An empty body also counts as a failure, because there would be nothing to parse. The
        // connection check runs, and the caller stops without touching its UI.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[Statistics] error");
            CheckConnection.instance.CheckInternetConnection();
            return true;
        }
        return false;
    }

    bool NotSuccess(bool success, string message)
    {
        if (!success)
        {
            // Only this message shows a pop-up to the user; any other failure is just logged.
            if (message == "user blocked")
            {
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
            }
            Debug.Log("[Statistics] not success");
        }
        return !success;
    }

    IEnumerator IGetKid()
    {
        // Cleared first, so a failed request shows an empty name instead of the name of the kid
        // shown before.
        kidName.text = string.Empty;
        WWWForm form = new WWWForm();
        form.AddField("method", "get");
        form.AddField("parent_id", UserData.userId);
        form.AddField("child_id", idKid);
        WWW www = Request(ServerData.Instance.createChild, form);
        yield return www;

        if (ConnectionFailed(www))
        {
            yield break;
        }
        CreateChildObj data = JsonUtility.FromJson<CreateChildObj>(www.text);
        if (NotSuccess(data.success, data.message))
        {
            yield break;
        }
        // In a right-to-left language the name is flipped before it is shown.
        kidName.text = TextsHolder._instance.RTL ? FlipText.FlipString(data.child.name) : data.child.name;
    }

    /// <summary>
    /// Without a topic the pie shows every subject; with one, the circle shows that topic and the
    /// counters its learning-path part.
    /// </summary>
    IEnumerator IGetStatistics()
    {
        bool allTopics = string.IsNullOrEmpty(currentTopic);
        WWW www = Request(allTopics ? ServerData.Instance.getStatistics : ServerData.Instance.getTopicStatistics);
        yield return www;

        if (ConnectionFailed(www))
        {
            yield break;
        }
        if (allTopics)
        {
            StatisticsData data = JsonUtility.FromJson<StatisticsData>(www.text);
            if (NotSuccess(data.success, data.message))
            {
                yield break;
            }
            levelCompletion.SetLevelCompletion(data.percent_english, data.percent_math, data.percent_facts_of_life);
            // Integer percent of stations done. For example, 7 of 20 gives 700 / 20 = 35 and the
            // label "7/20". A total of 0 gives 0, which avoids a division by zero.
            levelCompletion.SetTexts_BigCircle(data.total_stations > 0 ? data.station_count * 100 / data.total_stations : 0, data.station_count + "/" + data.total_stations);
            SetCounters(data.video_count, data.audio_count, data.game_count, data.video_download);
        }
        else
        {
            StatisticsTopicData data = JsonUtility.FromJson<StatisticsTopicData>(www.text);
            if (NotSuccess(data.success, data.message))
            {
                yield break;
            }
            // This branch does not call SetLevelCompletion, so the pie keeps the values it had
            // before. Only the big circle and the counters change.
            levelCompletion.SetTexts_BigCircle(data.percent, data.station_count + "/" + data.total_stations);
            SetCounters(data.path.videos_played, data.path.songs_played, data.path.games_played, data.path.videos_downloaded);
        }
    }

    void SetCounters(int videos, int songs, int games, int downloads)
    {
        videos_text.text = videos.ToString();
        songs_text.text = songs.ToString();
        games_text.text = games.ToString();
        downloads_text.text = downloads.ToString();
    }

    IEnumerator IGetPlayed()
    {
        // Old rows are removed before the request is sent, so the lists stay empty while it waits
        // and also after a failure.
        for (int i = 0; i < blocks.Count; i++)
        {
            Destroy(blocks[i]);
        }
        blocks.Clear();

        WWW www = Request(ServerData.Instance.getPlayedStatistics);
        yield return www;

        if (ConnectionFailed(www))
        {
            yield break;
        }
        Statistics_Played data = JsonUtility.FromJson<Statistics_Played>(www.text);
        if (NotSuccess(data.success, data.message))
        {
            yield break;
        }

        // Games use the game row and show their play count. Videos, songs and downloads all share
        // the video row, each under its own content list.
        for (int i = 0; i < data.game_played.Length; i++)
        {
            GameObject block = Spawn(gameBlock_prefab, gamesContent);
            block.GetComponent<GameBlock_prefab>().SetData(data.game_played[i].game, data.game_played[i].count.ToString());
        }
        for (int i = 0; i < data.video_played.Length; i++)
        {
            Statistics_Played.VideoPlayed v = data.video_played[i];
            Spawn(videoBlock_prefab, videosContent).GetComponent<VideoBlock_prefab>().SetData(v.fullName, v.timeWatched, v.time, v.addedValue, v.thumbnail);
        }
        for (int i = 0; i < data.song_played.Length; i++)
        {
            Statistics_Played.SongPlayed s = data.song_played[i];
            Spawn(videoBlock_prefab, songsContent).GetComponent<VideoBlock_prefab>().SetData(s.fullName, s.timeWatched, s.time, s.addedValue, s.thumbnail);
        }
        for (int i = 0; i < data.video_downloaded.Length; i++)
        {
            Statistics_Played.VideoDownloaded d = data.video_downloaded[i];
            Spawn(videoBlock_prefab, downloadsContent).GetComponent<VideoBlock_prefab>().SetData(d.fullName, d.timeWatched, d.time, d.addedValue, d.thumbnail);
        }
    }

    GameObject Spawn(GameObject prefab, RectTransform parent)
    {
        GameObject block = Instantiate(prefab, parent);
        // Scale is set to one, and the row is recorded in blocks so the next build removes it.
        block.transform.localScale = Vector3.one;
        blocks.Add(block);
        return block;
    }
}
