/*
 * Manages offline video downloads as a list of LocalDownload records, which is persisted as one
 * JSON line in downloads.json. AddDownloadTask adds a record and fetches its details from the
 * server. CheckSimultaneousDownloadsNo then hands pending records to the FastDownloader while
 * simultaneousDownloads is below one, and the downloader's completion and error callbacks mark the
 * record, lower the counter and start the next one. Completed records carry an expiry time, and
 * expired, missing or stopped downloads are deleted along with their files. Changes are reported
 * to whichever of three scene logic objects is present, and the list is saved only when the app
 * pauses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System;
using System.Globalization;

public class DownloadsSingleton : MonoBehaviour
{
    public static DownloadsSingleton _instance;
    /// <summary>
    /// Loaded from downloads.json in Awake; holds every task, whether pending, failed or completed,
    /// and is searched by fileId throughout.
    /// </summary>
    public LocalDownloadsJSON localDownloads;
    /// <summary>
    /// Must be assigned before OnEnable, which subscribes to its OnComplete and OnError events.
    /// </summary>
    public FastDownloader fastDownload;
    public string destDir;
    /// <summary>
    /// Count of transfers this component has started and not yet seen finish; it rises on start and
    /// falls on completion, error, or stopping a running task.
    /// </summary>
    public int simultaneousDownloads;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            // Loading also runs CheckDownloadsOnStart, so stale records are pruned and unfinished
            // ones queued before any scene reads the list.
            LoadLocalDownloads();
            destDir = Application.persistentDataPath;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sorts each record into one of three cases. Unfinished records are queued again through
    /// Redownload, and finished ones are marked for deletion when they have expired or their video
    /// file is gone. Deletions are gathered first because removing from localDownloads inside the
    /// foreach would break the enumeration.
    /// </summary>
    public void CheckDownloadsOnStart()
    {
        List<LocalDownload> tempDownloads = new List<LocalDownload>();

        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (!localTask.completed)
            {
                Redownload(localTask.fileId);
            }
            else if (DownloadTaskExpired(localTask))
            {
                Debug.Log("[DownloadsSingleton] video expired. deleting...");
                tempDownloads.Add(localTask);
            }
            else
            {
                if (!File.Exists(localTask.fileLocation))
                {
                    tempDownloads.Add(localTask);
                }
            }
        }

        if (tempDownloads.Count > 0)
        {
            for (int i = tempDownloads.Count - 1; i > -1; i--)
            {
                Debug.Log("tempDownloads.Count: " + tempDownloads.Count);
                Debug.Log("removing index: " + i);
                DeleteDownloadTask(tempDownloads[i]);
            }
        }

        tempDownloads.Clear();
    }

    void OnEnable()
    {
        fastDownload.OnComplete += OnCompleteDownload;
        fastDownload.OnError += OnErrorDownload;
    }

    void OnDisable()
    {
        fastDownload.OnComplete -= OnCompleteDownload;
        fastDownload.OnError -= OnErrorDownload;
    }

    private bool CheckForLocalDownloads()
    {
        string path = Application.persistentDataPath + "/downloads.json";

        if (!File.Exists(path))
        {
            // A missing file is created holding an empty list, so on first run the reader in
            // LoadLocalDownloads finds a line to parse.
            string SaveString = JsonUtility.ToJson(new LocalDownloadsJSON());

            StreamWriter writer = File.CreateText(path);
            writer.WriteLine(SaveString);
            writer.Close();
            return true;
        }
        else
        {
            return true;
        }
    }

    private void LoadLocalDownloads()
    {
        if (CheckForLocalDownloads())
        {
            StreamReader reader = new StreamReader(Application.persistentDataPath + "/downloads.json");
            // Only the first line is parsed, which depends on SaveLocalDownloads writing the whole
            // list as a single JSON line.
            while (!reader.EndOfStream)
            {
                string lineData = reader.ReadLine();
                reader.Close();
                localDownloads = JsonUtility.FromJson<LocalDownloadsJSON>(lineData);
                CheckDownloadsOnStart();
                return;
            }
        }
    }

    /// <summary>
    /// Unlike the start-up check, this retries only records whose transfer failed and does not look
    /// for missing files. Expiry is checked for every record, but downloadDate is set only on
    /// completion, so unfinished records never count as expired here.
    /// </summary>
    public void CheckDownloads()
    {
        List<LocalDownload> tempDownloads = new List<LocalDownload>();

        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (!localTask.completed)
            {
                if (localTask.error)
                {
                    Debug.Log("[DownloadsSingleton] not completed. Adding to download tasks");
                    Redownload(localTask.fileId);
                }
            }
            if (DownloadTaskExpired(localTask))
            {
                Debug.Log("[DownloadsSingleton] video expired. deleting...");
                tempDownloads.Add(localTask);
            }
        }

        for (int i = 0; i < tempDownloads.Count; i++)
        {
            DeleteDownloadTask(tempDownloads[i]);
        }

        tempDownloads.Clear();
    }

    /// <summary>
    /// Replaces downloads.json with the current list; it is called only from OnApplicationPause, so
    /// changes made since the last pause exist only in memory.
    /// </summary>
    private void SaveLocalDownloads()
    {
        string path = Application.persistentDataPath + "/downloads.json";
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        string SaveString = JsonUtility.ToJson(localDownloads);

        StreamWriter writer = File.CreateText(path);
        writer.WriteLine(SaveString);
        writer.Close();
    }

    bool DownloadTaskExpired(LocalDownload localTask)
    {
        if (String.IsNullOrEmpty(localTask.downloadDate)) return false;

        // downloadDate holds the moment the offline copy expires, written by OnCompleteDownload in
        // the round-trip "O" format that this parse expects. Example: an expiry of 10:00 read at
        // 10:05 gives -300 seconds, so the task has expired.
        DateTime date = DateTime.ParseExact(localTask.downloadDate, "O", CultureInfo.InvariantCulture);

        double totalSeconds = date.Subtract(System.DateTime.Now).TotalSeconds;

        if (totalSeconds < 0)
        {
            return true;
        }

        return false;
    }

    void DeleteDownloadTask(LocalDownload localTask)
    {
        // Records already removed are ignored, so no files are touched and no event is sent for
        // them.
        if (!localDownloads.downloads.Contains(localTask))
        {
            return;
        }
        Debug.Log("[DownloadsSingleton] DeleteDownloadTask: " + localTask.fileId);
        if (File.Exists(localTask.fileLocation))
        {
            File.Delete(localTask.fileLocation);
        }
        if (File.Exists(localTask.thumbnailLocation))
        {
            File.Delete(localTask.thumbnailLocation);
        }
        localDownloads.downloads.Remove(localTask);
        SendDownloadOrDeleteEvent(localTask.fileId, 1);
    }

    /// <summary>
    /// If several records share fileID, the last match is removed; the delete event is sent even
    /// when no record was found.
    /// </summary>
    public void DeleteDownloadTaskByID(int fileID)
    {
        Debug.Log("[DownloadsSingleton] DeleteDownloadTaskByID: " + fileID);

        LocalDownload localTask = null;

        foreach (LocalDownload localVideo in localDownloads.downloads)
        {
            if (localVideo.fileId == fileID)
            {
                Debug.Log("[DownloadsSingleton] found task to delete");
                localTask = localVideo;
            }
        }

        if (localTask != null)
        {
            if (File.Exists(localTask.fileLocation))
            {
                File.Delete(localTask.fileLocation);
            }
            if (File.Exists(localTask.thumbnailLocation))
            {
                File.Delete(localTask.thumbnailLocation);
            }
            localDownloads.downloads.Remove(localTask);
        }

        Debug.Log("[DownloadsSingleton] Sending event to destroy element");

        SendDownloadOrDeleteEvent(fileID, 1);
    }

    bool DownloadTaskExist(int fileId)
    {
        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.fileId == fileId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clearing both flags puts the record back in the pending state that
    /// CheckSimultaneousDownloadsNo looks for, and the transfer starts at once only when no other
    /// transfer is counted.
    /// </summary>
    public void Redownload(int fileId)
    {
        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.fileId == fileId)
            {
                localTask.completed = false;
                localTask.error = false;
                CheckSimultaneousDownloadsNo();
            }
        }
    }

    /// <summary>
    /// Removes the record but leaves its video and thumbnail files on disk; when no record matches,
    /// Remove(null) changes nothing, and the event is still sent.
    /// </summary>
    public void DeleteDownload(int fileId)
    {
        LocalDownload localToDel = null;

        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.fileId == fileId)
            {
                localToDel = localTask;
            }
        }

        localDownloads.downloads.Remove(localToDel);
        SendDownloadOrDeleteEvent(fileId, 1);

    }

    /// <summary>
    /// Deletes every record whose transfer failed, together with its files, collecting the records
    /// first so the list does not change during enumeration.
    /// </summary>
    public void DeleteErrorDownloads()
    {
        Debug.Log("[DownloadsSingleton] DeleteErrorDownloads");
        List<LocalDownload> tempDownloads = new List<LocalDownload>();

        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (!localTask.completed)
            {
                if (localTask.error)
                {
                    Debug.Log("[DownloadsSingleton] task to delete: " + localTask.fileId);
                    tempDownloads.Add(localTask);
                }
            }
        }

        for (int i = 0; i < tempDownloads.Count; i++)
        {
            DeleteDownloadTask(tempDownloads[i]);
        }
        tempDownloads.Clear();
    }

    /// <summary>
    /// Returns false for a fileId already in the list, whatever its state. A new record starts with
    /// only its id and is filled in by GetDownloadData once the server answers.
    /// </summary>
    public bool AddDownloadTask(int fileId)
    {

        if (!DownloadTaskExist(fileId))
        {
            Debug.Log("adding task");
            LocalDownload localDownload = new LocalDownload();
            localDownload.fileId = fileId;

            localDownloads.downloads.Add(localDownload);
            StartCoroutine(GetDownloadData(fileId));
            return true;
        }
        else
        {
            return false;
        }


    }

    /// <summary>
    /// Posts the video id, the stored device id and the parent id, with the two extra headers from
    /// ServerData. A network error, an empty body or an unsuccessful reply removes the record
    /// without touching files, and a "user blocked" message also shows the block popup.
    /// </summary>
    IEnumerator GetDownloadData(int fileId)
    {
        WWWForm form = new WWWForm();
        form.AddField("video_id", fileId);
        form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
        form.AddField("parent_id", UserData.userId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.downloads, rawData, headers);

        yield return www;
        Debug.Log("[DownloadsSingleton]: " + www.text);
        if (www.error != null || String.IsNullOrEmpty(www.text))
        {
            Debug.Log("[DownloadsSingleton] get download data error: " + www.error);

            CheckConnection.instance.CheckInternetConnection();

            DeleteTaskOnly(fileId);
        }
        else
        {
            DownloadsJSON response = JsonUtility.FromJson<DownloadsJSON>(www.text);

            if (!response.success)
            {
                if(response.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("[DownloadsSingleton] not success");
                DeleteTaskOnly(fileId);
            }
            else
            {
                if (!String.IsNullOrEmpty(response.downloadLink))
                {
                    foreach (LocalDownload localTask in localDownloads.downloads)
                    {
                        if (localTask.fileId == fileId)
                        {
                            localTask.episodeName = response.episodeName;
                            localTask.seriesName = response.seriesName;
                            localTask.episodeLength = response.episodeLength;
                            localTask.shortDescription = response.shortDescription;
                            localTask.longDescription = response.longDescription;
                            localTask.thumbnailLink = response.thumbnailLink;
                            localTask.downloadLink = response.downloadLink;
                            localTask.download_backup_url = response.download_backup_url;
                            localTask.offlineAvailable = response.offlineAvailable;
                            localTask.completed = false;
                            localTask.error = false;
                            // The same path is set again in OnCompleteDownload and matches the
                            // file name passed to fastDownload.DownloadFile.
                            localTask.fileLocation = destDir + "/video" + localTask.fileId + ".mp4";
                            localTask.type = response.type;
                            localTask.fullName = response.fullName;
                            localTask.show = true;
                            AnalyticsSingleton._instance.SendDownload(response.a_name);
                        }
                    }

                    // The thumbnail fetch runs alongside the transfer, and GetSpriteForTask
                    // returns null until the thumbnail has been saved.
                    StartCoroutine(DownloadThumbnail(response.thumbnailLink, fileId));
                    CheckSimultaneousDownloadsNo();
                }
            }
        }
    }

    /// <summary>
    /// With the counter at zero, the first pending record the downloader is not already fetching is
    /// started; any later pending record then meets the raised counter and ends the walk. Example:
    /// with counter 0 and pending A and B, A starts, the counter becomes 1, and the loop returns on
    /// B; B starts when A's completion or error lowers the counter and calls this method again.
    /// </summary>
    void CheckSimultaneousDownloadsNo()
    {
        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (!localTask.completed && !localTask.error)
            {
                if (simultaneousDownloads >= 1)
                {
                    return;
                }

                // An errored task is skipped until Redownload clears its error flag.
                if (!fastDownload.DownloadRunning(localTask.downloadLink))
                {
                    Debug.Log("Starting download: " + localTask.downloadLink);
                    simultaneousDownloads++;
                    // Until startTime is set, GetProgressForTask reports 0; SendDownloadedVideo
                    // later sends this value to the server.
                    localTask.startTime = System.DateTime.Now.ToString();
                    fastDownload.DownloadFile(localTask.downloadLink,localTask.download_backup_url, "video" + localTask.fileId + ".mp4");
                    Debug.Log("Number of sim downloads after start: " + simultaneousDownloads);
                }
            }
        }
    }

    /// <summary>
    /// wasRunning is read before the stop and the delete, because both change the state it depends
    /// on; the final check lets the next pending record start.
    /// </summary>
    public void StopDownloading(int fileId)
    {
        for (int i = 0; i < localDownloads.downloads.Count; i++)
        {
            if (fileId == localDownloads.downloads[i].fileId)
            {
                bool wasRunning = !localDownloads.downloads[i].completed && !localDownloads.downloads[i].error && fastDownload.DownloadRunning(localDownloads.downloads[i].downloadLink);
                fastDownload.StopDownloading(localDownloads.downloads[i].downloadLink);
                DeleteDownloadTask(localDownloads.downloads[i]);
                // The counter is lowered only for a task whose download was actually running.
                if (wasRunning)
                {
                    simultaneousDownloads--;
                }
            }
        }
        CheckSimultaneousDownloadsNo();
    }

    /// <summary>
    /// Called only when the server could not supply details, so no video or thumbnail file exists
    /// yet; only the record is removed, and the scene still gets status 1.
    /// </summary>
    void DeleteTaskOnly(int fileId)
    {
        LocalDownload localToDel = null;

        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.fileId == fileId)
            {
                localToDel = localTask;
            }
        }

        localDownloads.downloads.Remove(localToDel);
        
        SendDownloadOrDeleteEvent(fileId, 1);
    }

    IEnumerator DownloadThumbnail(string thumbnailUrl, int fileId)
    {
        WWW www = new WWW(thumbnailUrl);

        yield return www;
        if (www.error != null)
        {
            Debug.Log("[DownloadsSingleton] Downloading thumbnail error: " + www.error);
        }
        else
        {
            // The thumbnail is saved as PNG bytes named "thumbnail" plus the id, with no
            // extension, and the same path is recorded for DeleteDownloadTask and
            // GetSpriteForTask.
            SaveTextureToFile(www.texture, "thumbnail" + fileId);
            foreach (LocalDownload localTask in localDownloads.downloads)
            {
                if (localTask.fileId == fileId)
                {
                    localTask.thumbnailLocation = Application.persistentDataPath + "/thumbnail" + fileId;
                }
            }
        }
    }

    void SaveTextureToFile(Texture2D texture, string fileName)
    {
        File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, texture.EncodeToPNG());
    }

    public int GetProgressForTask(LocalDownload localTask)
    {
        if (string.IsNullOrEmpty(localTask.startTime))
        {
            return 0;
        }

        // Progress comes from the downloader by URL and is truncated toward zero, so 99.9 shows as
        // 99.
        return (int)fastDownload.GetProgressForUrl(localTask.downloadLink);
    }

    public Texture2D GetSpriteForTask(LocalDownload localTask)
    {
        if (string.IsNullOrEmpty(localTask.thumbnailLocation))
        {
            return null;
        }

        if (!File.Exists(localTask.thumbnailLocation))
        {
            return null;
        }

        byte[] fileData = File.ReadAllBytes(localTask.thumbnailLocation);
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(fileData);

        return texture;
    }

    /// <summary>
    /// Returns 0 for no record, 1 for a record not yet completed (pending, running or failed) and 2
    /// for a completed download; the first record with the id decides.
    /// </summary>
    public int VideoStatus(int fileId)
    {
        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.fileId == fileId)
            {
                if (localTask.completed)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Shows only the largest non-zero unit of the time left until expiry, with the number before
    /// the unit label, or after it in right-to-left languages. Example: 1 day 5 hours left gives
    /// "1" plus the days label, and 40 minutes left gives "40" plus the minutes label. Hours,
    /// Minutes and Seconds are components of the span, not totals.
    /// </summary>
    public string GetAvailabilityStringForTask(LocalDownload localTask)
    {
        DateTime date = DateTime.ParseExact(localTask.downloadDate, "O", CultureInfo.InvariantCulture);

        TimeSpan timeSpan = date.Subtract(System.DateTime.Now);

        if (timeSpan.Days > 0)
        {
            if (!TextsHolder._instance.RTL)
            {
                return timeSpan.Days + " " + TextsHolder._instance.GetTextForKey("time_days");
            }
            else
            {
                return TextsHolder._instance.GetTextForKey("time_days") + " " + timeSpan.Days;
            }
        }
        else if (timeSpan.Hours > 0)
        {
            if (!TextsHolder._instance.RTL)
            {
                return timeSpan.Hours + " " + TextsHolder._instance.GetTextForKey("time_hours");
            }
            else
            {
                return TextsHolder._instance.GetTextForKey("time_hours") + " " + timeSpan.Hours;
            }
        }
        else if (timeSpan.Minutes > 0)
        {
            if (!TextsHolder._instance.RTL)
            {
                return timeSpan.Minutes + " " + TextsHolder._instance.GetTextForKey("time_minutes");
            }
            else
            {
                return TextsHolder._instance.GetTextForKey("time_minutes") + " " + timeSpan.Minutes;
            }
        }
        else
        {
            if (!TextsHolder._instance.RTL)
            {
                return timeSpan.Seconds + " " + TextsHolder._instance.GetTextForKey("time_seconds");
            }
            else
            {
                return TextsHolder._instance.GetTextForKey("time_seconds") + " " + timeSpan.Seconds;
            }
        }
    }

    /// <summary>
    /// Returns how much of the offline period, measured in hours, has passed. Example: with 48
    /// hours allowed and 12 left, 12 / 48 * 100 = 25, so 75 is returned. More time left than
    /// allowed is capped at 100, so the result is then 0.
    /// </summary>
    public int GetAvailabilityPercent(LocalDownload localTask)
    {
        DateTime date = DateTime.ParseExact(localTask.downloadDate, "O", CultureInfo.InvariantCulture);

        TimeSpan timeSpan = date.Subtract(System.DateTime.Now);

        int num = (int)((timeSpan.TotalHours / localTask.offlineAvailable) * 100);

        if (num > 100)
        {
            num = 100;
        }

        return 100 - num;
    }

    /// <summary>
    /// Records are matched by download URL, so every record with that link is finished by this one
    /// callback.
    /// </summary>
    public void OnCompleteDownload(string requestURL)
    {
        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.downloadLink == requestURL)
            {
                localTask.endTime = System.DateTime.Now.ToString();

                // endTime is set before this call because StartCoroutine runs SendDownloadedVideo
                // up to its first yield at once, and that part builds the form from the record's
                // times.
                StartCoroutine(SendDownloadedVideo(localTask.fileId));

                localTask.completed = true;
                System.DateTime curDate = System.DateTime.Now;
                // downloadDate becomes the expiry moment, now plus offlineAvailable hours, which
                // DownloadTaskExpired and the availability methods read back.
                System.DateTime newDate = curDate.AddHours(localTask.offlineAvailable);
                localTask.downloadDate = newDate.ToString("O", System.Globalization.CultureInfo.InvariantCulture);
                long dirSize = 0;
                foreach (FileInfo file in LocalFileManager.GetAllFilesAtPath(destDir))
                {
                    FileInfo fi = new FileInfo(file.FullName);
                    dirSize += fi.Length;

                }
                Debug.Log("FILE SIZE OF FOLDER: " + dirSize);
                localTask.localVideoUrl = "file://" + destDir + "/video" + localTask.fileId + ".mp4";
                localTask.fileLocation = destDir + "/video" + localTask.fileId + ".mp4";
                // downloadLimit is counted in units of 1,000,000 bytes over all files in destDir.
                // With a limit of 500, a folder above 500,000,000 bytes shows the limit popup, and
                // the new video is still kept.
                if (dirSize > MainConfig.Instance.downloadLimit * 1000000)
                {
                    AlertsSingleton._instance.LimitExceeded_PopUp_Show(true);
                }

                AlertsSingleton._instance.ShowDownloadSucceded(localTask.episodeName, localTask.offlineAvailable);
                SendDownloadOrDeleteEvent(localTask.fileId, 0);
                // Lowering the counter before the check frees the slot, so the next pending record
                // can start.
                simultaneousDownloads--;
                CheckSimultaneousDownloadsNo();
            }
        }
    }

    /// <summary>
    /// Reports the child id, the video id and the task's start and end times. The reply is read
    /// only for its success flag and message, and a failure changes no local state.
    /// </summary>
    IEnumerator SendDownloadedVideo(int videoId)
    {
        WWWForm form = new WWWForm();
        form.AddField("id_child", ChildData.childId);
        form.AddField("id", videoId);

        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.fileId == videoId)
            {
                form.AddField("start_time", localTask.startTime);
                form.AddField("end_time", localTask.endTime);
            }
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendVideoDownloaded, rawData, headers);

        yield return www;

        if (www.error != null || String.IsNullOrEmpty(www.text))
        {
            Debug.Log("[MyKids] GetChildsInfo error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            GetAllChilds response = JsonUtility.FromJson<GetAllChilds>(www.text);
            if (!response.success)
            {
                if(response.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
            }
        }

    }

    /// <summary>
    /// Status codes sent in this class are 0 for finished, 1 for removed, and 2 or 3 for failed.
    /// Only the first scene logic found is told, checked in the order downloads, video, series;
    /// when none is loaded, nothing is sent.
    /// </summary>
    void SendDownloadOrDeleteEvent(int fileId, int downloaded)
    {
        if (DownloadsScene_Logic.instance)
        {
            Debug.Log("downloads logic found");
            DownloadsScene_Logic.instance.CheckDownloadStatus(fileId, downloaded);
        }
        else if (VideoSceneLogic.instance)
        {
            VideoSceneLogic.instance.CheckDownloadStatus(fileId, downloaded);
        }
        else if (SeriesSceneLogic.instance)
        {
            SeriesSceneLogic.instance.CheckDownloadStatus(fileId, downloaded);
        }

    }

    /// <summary>
    /// failType 1 is reported as status 3 and any other value as 2. The record keeps its error
    /// flag, so CheckDownloadsOnStart, CheckDownloads or Redownload can retry it, or
    /// DeleteErrorDownloads can remove it.
    /// </summary>
    public void OnErrorDownload(string requestURL, int failType)
    {
        Debug.Log("[DownloadsSingleton] download failed. URL: " + requestURL);
        foreach (LocalDownload localTask in localDownloads.downloads)
        {
            if (localTask.downloadLink == requestURL)
            {
                localTask.error = true;
                int failStatus = 2;
                if (failType == 1)
                {
                    failStatus = 3;
                }
                SendDownloadOrDeleteEvent(localTask.fileId, failStatus);
                AlertsSingleton._instance.ShowDownloadFailed(localTask.episodeName, localTask.fileId);
                simultaneousDownloads--;
                CheckSimultaneousDownloadsNo();
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a pause saves the list; resuming, which passes false, writes nothing.
        if (pauseStatus == true)
        {
            SaveLocalDownloads();
        }
    }
}
