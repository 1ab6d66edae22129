/*
 * Serializable shapes for download records: LocalDownloadsJSON wraps a List of LocalDownload
 * entries, which add local state (completed, error, file and thumbnail locations, times) to the
 * fields a DownloadsJSON reply carries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list sits inside a wrapper object because JsonUtility cannot read or write a bare JSON array
/// at top level.
/// </summary>
[Serializable]
public class LocalDownloadsJSON
{
	public List<LocalDownload> downloads;
}

[Serializable]
public class LocalDownload
{
	public int fileId;
	public bool completed;
	public bool error;
	public string episodeName;
	public string seriesName;
	public string episodeLength;
	public string shortDescription;
	public string longDescription;
	public string thumbnailLink;
	public string downloadLink;
	public string download_backup_url;
	public string thumbnailLocation;
	public string fileLocation;
	public string downloadDate;
	public int offlineAvailable;
	public string localVideoUrl;
	public string fullName;
	public string startTime;
	public string endTime;
	public string type;
	public bool show;
}

[Serializable]
public class DownloadsJSON
{
	public string message;
	public bool success;
	public int fileId;
	public bool completed;
	public string episodeName;
	public string seriesName;
	public string episodeLength;
	public string shortDescription;
	public string longDescription;
	public string thumbnailLink;
	public string downloadLink;
	public string download_backup_url;
	public int offlineAvailable;
	public string type;
	public string fullName;
	public string a_name;
	public bool show;
}
