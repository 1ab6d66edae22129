using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Streams files into persistentDataPath and retries once on a backup URL. Entries and callbacks
/// are keyed by the primary URL, even while the backup is downloading.
/// </summary>
public class FastDownloader : MonoBehaviour
{
    //array of downloads
    //every array has object:
    // file url
    //backup url
    //download percent
    //is running
    //success or failure callbacks
    [Serializable]
    class DownloadsData
    {
        /// <summary>
        /// All lookups match on this string. DownloadFile does not check for duplicates, so call
        /// DownloadRunning first to avoid two entries for one URL.
        /// </summary>
        public string fileUrl;
        public string backupFileUrl;
        public float progress;
        public HTTPRequest downloadProcess;
    }

    public delegate void CompleteDL(string requestURL);

    /// <summary>
    /// failType 0 means the server returned an error status or a timeout occurred. 1 means a
    /// transport error or an abort.
    /// </summary>
    public delegate void ErrorDL(string requestURL, int failType);

    private List<DownloadsData> curDownloads;

    public CompleteDL OnComplete;
    public ErrorDL OnError;


    bool cancelled = false;

    private void Awake()
    {
        if (curDownloads == null)
        {
            curDownloads = new List<DownloadsData>();
        }
    }

    //check if download for file is running
    public bool DownloadRunning(string fileURL)
    {
        if (curDownloads == null)
        {
            return false;
        }
        else
        {
            foreach (var download in curDownloads)
            {
                if (download.fileUrl == fileURL)
                {
                    Debug.Log("downloading already running");
                    return true;
                }
            }
        }

        return false;
    }

    //start download
    public void DownloadFile(string fileURL, string backupFileURL, string saveFileName)
    {
        if (curDownloads == null)
        {
            curDownloads = new List<DownloadsData>();
        }

        var newDownload = new DownloadsData();
        newDownload.fileUrl = fileURL;
        newDownload.backupFileUrl = backupFileURL;
        newDownload.progress = 0;
        // The entry must exist before the request starts so the progress handler and the
        // downloadProcess assignment can find it.
        curDownloads.Add(newDownload);

        StreamLargeFileTest(fileURL, backupFileURL, saveFileName);
    }

    //if not completed stop the download
    public void StopDownloading(string fileURL)
    {
        // Aborting also reaches the Aborted branch, which removes the entry too. The second
        // removal is harmless because Remove(null) does nothing.
        foreach (var download in curDownloads)
        {
            if (download.fileUrl == fileURL)
            {
                download.downloadProcess.Abort();
            }
        }

        //remove download instance from downlaods
        RemoveDownloadDataByUrl(fileURL);
    }

    //test stream large file
    private void StreamLargeFileTest(string URL, string backupFileURL, string saveFileName, bool useBackup = false)
    {
        string status;
        HTTPRequest request;

        string targetURL = URL;
        if (useBackup)
        {
            targetURL = backupFileURL;
        }

        Debug.Log("Trying to download url: " + targetURL);

        // Fragments are only ever appended here, so what an earlier or failed attempt left at this
        // path is deleted before the download starts.
        string downloadToPath = Application.persistentDataPath + "/" + saveFileName;
        File.Delete(downloadToPath);

        request = new HTTPRequest(new Uri(targetURL), (req, resp) =>
        {
            switch (req.State)
            {
                // The request is currently processed. With streaming enabled you can access the so far downloaded data.
                case HTTPRequestStates.Processing:
                    // Get the already downloaded data.
                    List<byte[]> fragments = resp.GetStreamedFragments();
                    // Fragments are written out as they arrive, so memory holds only the fragments
                    // not yet flushed.
                    if (fragments != null && fragments.Count > 0)
                    {
                        using (FileStream fs = new FileStream(downloadToPath, FileMode.Append))
                            for (int cv = 0; cv < fragments.Count; cv++)
                                fs.Write(fragments[cv], 0, fragments[cv].Length);
                    }

                    break;

                // The request finsihed without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        // Get the already downloaded data.
                        List<byte[]> fragments1 = resp.GetStreamedFragments();
                        // Finished can still carry the last fragments that Processing did not
                        // deliver.
                        if (fragments1 != null && fragments1.Count > 0)
                        {
                            using (FileStream fs = new FileStream(downloadToPath, FileMode.Append))
                                for (int cv = 0; cv < fragments1.Count; cv++)
                                    fs.Write(fragments1[cv], 0, fragments1[cv].Length);
                        }

                        // Done, everything downloaded
                        if (resp.IsStreamingFinished)
                        {
                            status = "Streaming finished!";
                            Debug.Log(status);

                            if (OnComplete != null)
                            {
                                OnComplete(URL);
                            }

                            request = null; //free memories
                            //remove download instance from downlaods
                            RemoveDownloadDataByUrl(URL);
                        }
                    }
                    else
                    {
                        status = string.Format(
                            "Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                            resp.StatusCode,
                            resp.Message,
                            resp.DataAsText);
                        Debug.Log(status);

                        //load from backup if exists
                        if (!useBackup && !string.IsNullOrEmpty(backupFileURL))
                        {
                            // The retry re-points the entry's downloadProcess to the new request,
                            // so StopDownloading aborts the retry.
                            StreamLargeFileTest(URL, backupFileURL, saveFileName, true);

                            request = null; //free memories
                        }
                        else
                        {
                            //if backup file failed
                            if (OnError != null)
                            {
                                OnError(URL, 0);
                            }

                            request = null; //free memories
                            //remove download instance from downlaods
                            RemoveDownloadDataByUrl(URL);
                        }
                    }

                    break;

                // Something went wrong!
                case HTTPRequestStates.Error:
                    status = "Request Finished with Error! " +
                             (req.Exception != null
                                 ? (req.Exception.Message + "\n" + req.Exception.StackTrace)
                                 : "No Exception");
                    Debug.Log(status);

                    //load from backup if exists
                    if (!useBackup && !string.IsNullOrEmpty(backupFileURL))
                    {
                        StreamLargeFileTest(URL, backupFileURL, saveFileName, true);

                        request = null; //free memories
                    }
                    else
                    {
                        //if backup file failed
                        if (OnError != null)
                        {
                            OnError(URL, 1);
                        }

                        request = null; //free memories
                        //remove download instance from downlaods
                        RemoveDownloadDataByUrl(URL);
                    }

                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    status = "Request Aborted!";
                    Debug.Log(status);

                    if (OnError != null)
                    {
                        OnError(URL, 1);
                    }

                    request = null; //free memories
                    //remove download instance from downlaods
                    RemoveDownloadDataByUrl(URL);
                    break;

                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    status = "Connection Timed Out!";
                    Debug.Log(status);

                    //load from backup if exists
                    if (!useBackup && !string.IsNullOrEmpty(backupFileURL))
                    {
                        StreamLargeFileTest(URL, backupFileURL, saveFileName, true);

                        request = null; //free memories
                    }
                    else
                    {
                        //if backup file failed
                        if (OnError != null)
                        {
                            OnError(URL, 0);
                        }

                        request = null; //free memories
                        //remove download instance from downlaods
                        RemoveDownloadDataByUrl(URL);
                    }

                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    status = "Processing the request Timed Out!";
                    Debug.Log(status);

                    //load from backup if exists
                    if (!useBackup && !string.IsNullOrEmpty(backupFileURL))
                    {
                        StreamLargeFileTest(URL, backupFileURL, saveFileName, true);

                        request = null; //free memories
                    }
                    else
                    {
                        //if backup file failed
                        if (OnError != null)
                        {
                            OnError(URL, 0);
                        }

                        request = null; //free memories
                        //remove download instance from downlaods
                        RemoveDownloadDataByUrl(URL);
                    }

                    break;
            }
        });

        request.DisableCache = true;
        request.UseStreaming = true;
        // Data is handed over in 4096-byte fragments.
        request.StreamFragmentSize = 4096;
        request.OnProgress += (req, down, length) =>
        {
            foreach (var download in curDownloads)
            {
                if (download.fileUrl == URL)
                {
                    // Percent from 0 to 100, e.g. 2048 of 8192 bytes gives 25. An unknown length
                    // of 0 makes this float division yield Infinity or NaN.
                    download.progress = ((float) down) / length * 100;
                }
            }
        };
        //save reference to the download process to know the download state
        foreach (var download in curDownloads)
        {
            if (download.fileUrl == URL)
            {
                download.downloadProcess = request;
            }
        }

        request.Send();
    }

    /// <summary>
    /// Only the last matching entry is removed. When none matches, Remove(null) changes nothing.
    /// </summary>
    void RemoveDownloadDataByUrl(string url)
    {
        if (curDownloads == null)
        {
            return;
        }
        
        Debug.Log("[FastDownloader] removing finished or aborted download from curDownlaods");
        DownloadsData curDownloadsdData = null; //init 
        foreach (var download in curDownloads)
        {
            if (download.fileUrl == url)
            {
                Debug.Log("found data to remove");
                curDownloadsdData = download;
            }
        }

        curDownloads.Remove(curDownloadsdData);
    }

    /// <summary>
    /// Returns the first match, or 0 for unknown URLs. A finished download is already removed, so
    /// it reads 0, not 100.
    /// </summary>
    public float GetProgressForUrl(string fileUrl)
    {
        foreach (var download in curDownloads)
        {
            if (download.fileUrl == fileUrl)
            {
                return download.progress;
            }
        }


        return 0f;
    }

    public void CancelDownload()
    {
        cancelled = true;
    }

    private void OnDisable()
    {
        cancelled = true;
    }
}
