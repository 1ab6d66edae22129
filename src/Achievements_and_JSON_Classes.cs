/*
 * Plain [Serializable] classes with public fields, shaped to be filled from JSON text by Unity's
 * JsonUtility. JsonUtility matches each JSON key to a field of exactly the same name, so the
 * snake_case and mixed-case spellings must stay as the JSON sends them. Nested reply objects are
 * nested [Serializable] classes, because JsonUtility only fills nested class and array fields
 * whose types are serializable. Many replies pair success and message with their payload. The
 * classes hold no logic; Lobby, for one, parses stored child-list JSON into GetAllChilds and
 * counts its childs entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class VersionData
{
    public bool success;
    public string description;
    public string button_text;
    public int version_status;
}

/// <summary>
/// Every key the payload may carry sits in one flat class; a key absent from a given JSON keeps its
/// field's default: 0 for the ints and null for the strings.
/// </summary>
[Serializable]
public class DeepLinkJSON
{
    public string scene;
    public string parentsSection;
    public int videoShowsId;
    public int songShowsId;
    public int kidId;
    public string kidTopic;
    public string reportInterval;
    public int videoId;
    public int songId;
}

/// <summary>
/// The parent key is filled into the separate top-level SubscriptionInfo class rather than a nested
/// one, and that class needs its own [Serializable] for the field to be filled.
/// </summary>
[Serializable]
public class SubscriptionStats
{
    public bool success;
    public string message;
    public SubscriptionInfo parent;
}

[Serializable]
public class SubscriptionInfo
{
    public int id;
    public string id_c;
    public string email;
    public int status;
    public string first_name;
    public string next_payment;
    public bool show_subscribe_button;
}

[Serializable]
public class ReserPassData
{
    public bool success;
    public string message;
    public bool resetLinkSet;
}

[Serializable]
public class VideoTask
{
    public VideoStation station;

    /// <summary>
    /// A nested type needs [Serializable] of its own; without it JsonUtility skips the station
    /// field and leaves it unfilled.
    /// </summary>
    [Serializable]
    public class VideoStation
    {
        public int id;
        public string name;
        public string description;
        public string description_min;
        public string length;
        public string thumbnail;
        public string image;
        public string stream_main_link;
        public string stream_alternative_link;
        public string type;
        public string download_sd;
        public string download_hd;
        public string download_full_hd;

    }
}

[Serializable]
public class WordPuzzleData
{
    public bool success;
    public string message;
    public QuestionData[] questions;
    public int averageTime;
    public int percent;

    /// <summary>
    /// Nested, so it does not clash with SnowWordsData.QuestionData or DinoData.QuestionData; each
    /// is reached through its outer class, and only this one has show_letters.
    /// </summary>
    [Serializable]
    public class QuestionData
    {
        public string word;
        public string image;
        public string show_letters;
        public int show_word;
        public string song;
    }
}

[Serializable]
public class FAQdata
{
    public string message;
    public bool success;
    public FAQData[] faq;
    /// <summary>
    /// FAQdata and its nested FAQData differ only in letter case; C# allows this because the inner
    /// one is named FAQdata.FAQData.
    /// </summary>
    [Serializable]
    public class FAQData
    {
        public string header;
        public string content;
        public string button_url;
    }
}

/// <summary>
/// Each section is a pair of string fields, one plain and one with a Text suffix; help and
/// contactus have several numbered Text fields, and nothing here is nested.
/// </summary>
[Serializable]
public class HelpData
{
    public bool success;
    public string message;
    public string curriculum;
    public string curriculumText;
    public string english;
    public string englishText;
    public string math;
    public string mathText;
    public string factsoflife;
    public string factsoflifeText;
    public string help;
    public string helpText1;
    public string helpText2;
    public string contactus;
    public string contactusText1;
    public string contactusText2;
    public string contactusText3;
    public string learnMore;
}

/// <summary>
/// contents is an array of textid/value pairs rather than a dictionary, since JsonUtility cannot
/// read a JSON object into a Dictionary field; finding a text by id means scanning the array.
/// </summary>
[Serializable]
public class TextsJson
{
    public bool success;
    public string message;
    public TextsIds[] contents;
    public AvatarsTexts[] avatars;
}

[Serializable]
public class TextsIds
{
    public string textid;
    public string value;
}

[Serializable]
public class AvatarsTexts
{
    public int avatarId;
    public string name;
    public string description;
}

[Serializable]
public class SnowWordsData
{
    public bool success;
    public QuestionData[] questions;
    public int averageTime;
    public int percent;

    /// <summary>
    /// Same name as WordPuzzleData.QuestionData but without show_letters; the two are distinct
    /// types and cannot be assigned to each other.
    /// </summary>
    [Serializable]
    public class QuestionData
    {
        public string word;
        public string image;
        public int show_word;
        public string song;
    }
}

/// <summary>
/// terms here is a string array, while TermsParser.terms is a single string whose text is split
/// into paragraphs, so each JSON must be read into its own class.
/// </summary>
[Serializable]
public class TermsSubscription
{
    public bool success;
    public string message;
    public string[] terms;
}

[Serializable]
public class TermsParser
{
    public bool success;
    public string terms;
    public string terms_date;
    public Paragraphs[] paragraphs;
}

[Serializable]
public class Paragraphs
{
    public string subtitle;
    public string paragraph_text;
}

[Serializable]
public class DeviceID
{
    public bool success;
    public string message;
    public string[] devices;
}

/// <summary>
/// questions is an array of plain strings, unlike the other game replies, whose questions are
/// nested objects; averageTime and percent sit beside it as in WordPuzzleData, SnowWordsData and
/// DinoData.
/// </summary>
[Serializable]
public class FallingBallsTasks
{
    public string[] questions;
    public string message;
    public bool success;
    public int averageTime;
    public int percent;
}

[Serializable]
public class DinoData
{
    public bool success;
    public string message;
    public QuestionData[] questions;
    public int averageTime;
    public int percent;

    /// <summary>
    /// Each question holds one correct_answer string and an array of wrong_answer strings; nothing
    /// here fixes how many wrong answers come or in what order.
    /// </summary>
    [Serializable]
    public class QuestionData
    {
        public string correct_answer;
        public string[] wrong_answer;
        public string image;
    }
}

[Serializable]
public class ServerSettings
{
    public bool success;
    public Settings settings;
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// The long field name is the JSON key itself; renaming it breaks the match and the value
        /// stays null.
        /// </summary>
        public string subscription_close_popup_btn_after_onboarding;
    }
}

[Serializable]
public class SubscribeButtonShow
{
    public bool success;
    public bool showButton;
    public string message;
}

[Serializable]
public class GameSceneLevels
{
    public bool success;
    public string message;
    public GameLevels[] tasks;
    [Serializable]
    public class GameLevels
    {
        public int id;
        public string name;
        public int stars;
        public bool opened;
    }
}
/// <summary>
/// stations is a List rather than an array; JsonUtility fills both the same way from a JSON array.
/// </summary>
[Serializable]
public class StationsData
{
    public bool success;
    public string user_status;
    public List<StationData> stations;
    /// <summary>
    /// The only field in this file with an initializer: it starts at -1, whereas every other int
    /// here starts at 0.
    /// </summary>
    public int trial_number_of_stations = -1;
    public string message;
    public int crowns;
    public bool close_all_stations;
    [Serializable]
    public class StationData
    {
        public int station_number;
        public int game;
        public string topic;
        public string type;
        public bool closed;
        public int subject;
        public int id;
        public int stars;
        public string title;
    }
}

[Serializable]
public class VerifySuccess
{
    public bool success;
    public string message;
    public string status;
}

[Serializable]
public class SolrevexAuth
{
    public bool success;
    public string message;
    public string error_message;
    public SolrevexUser user;
    public bool limit;
    public string[] devices_list;

    [Serializable]
    public class SolrevexUser
    {
        public int id;
        public string email;
        public string pwd;
        public string status;
    }
}

[Serializable]
public class SolrevexVerifyEmail
{
    public bool success;
    public int error_code;
    public string error_message;
    public string message;

}

/// <summary>
/// ChildObj shares most fields with GetAllChilds.ChildsArr, but only ChildsArr has current_station
/// and crowns; parent_id is a string while id is an int.
/// </summary>
[Serializable]
public class CreateChildObj
{
    public bool success;
    public string message;
    public ChildObj child;
    public int kids_limit;
    public bool can_add_new_kid;

    [Serializable]
    public class ChildObj
    {
        public int id;
        public string parent_id;
        public string name;
        public string birthday;
        public string math;
        public string writing_reading;
        public string life;
        public int avatar_id;
        public string gender;
        public bool default_child;
    }
}

/// <summary>
/// Lobby.Start parses the stored child list into this class and shows the switch-child tutorial
/// step when childs has more than one entry; two children give Length 2 and the step shows, one
/// child gives 1 and it does not.
/// </summary>
[Serializable]
public class GetAllChilds
{
    public bool success;
    public string message;
    /// <summary>
    /// count arrives as its own key, so it is not derived from childs; Lobby checks childs.Length
    /// instead.
    /// </summary>
    public int count;
    public ChildsArr[] childs;
    public bool can_add_new_kid;

    [Serializable]
    public class ChildsArr
    {
        public int id;
        public string parent_id;
        public string name;
        public string birthday;
        public string math;
        public string writing_reading;
        public string life;
        public int avatar_id;
        public string gender;
        public int current_station;
        public int crowns;
        public bool default_child;
    }
}

[Serializable]
public class GetChildMax
{
    public int kids_limit;
}

[Serializable]
public class UserDevices
{
    public bool success;
    public LogInDevices[] logged_devices;

    [Serializable]
    public class LogInDevices
    {
        public string device_udid;
        public string device_name;
        public string device_model;
    }
}

[Serializable]
public class UserInfo
{
    public bool success;
    public UserData user;

    [Serializable]
    public class UserData
    {
        public int id;
        public string email;
        public string status;
        public string expiration_date;
        public string first_name;
        public string last_name;
        public string pwd;
    }
}

[Serializable]
public class TopData
{
    public bool success;
    public string message;
    public TopVideos[] videos;

    /// <summary>
    /// Uses image and promoted_image where MediaData.VideoElements has thumbnail; each reply has
    /// its own video class, so they are not interchangeable.
    /// </summary>
    [Serializable]
    public class TopVideos
    {
        public int id;
        public string name;
        public string description;
        public string length;
        public string image;
        public string promoted_image;
        public string stream_main_link;
        public string stream_alternative_link;
        public string added_value;
        public string episode_number;
        public string season;
        public string serie;
        public int downloadable;
        public string fullName;
        public int accessible;
        public bool show;
        public string a_name;
        public string download_sd;
    }
}

[Serializable]
public class MediaData
{
    public bool success;
    public string message;
    public MediaCategory[] categories;

    [Serializable]
    public class MediaCategory
    {
        public string name;
        public string title_color;
        public VideoElements[] videos;
    }

    /// <summary>
    /// Shares its name with RecommendedData.VideoElements, but this one has download_hd and
    /// download_full_hd while that one has download_backup_url; neither can stand in for the other.
    /// </summary>
    [Serializable]
    public class VideoElements
    {
        public int id;
        public string name;
        public string description;
        public string length;
        public string thumbnail;
        public string stream_main_link;
        public string stream_alternative_link;
        public string added_value;
        public string episode_number;
        public string season;
        public string serie;
        public int downloadable;
        public string fullName;
        public int accessible;
        public bool show;
        public string a_name;
        public string download_sd;
        public string download_hd;
        public string download_full_hd;
    }
}

/// <summary>
/// pageCount and load_more_btn arrive with each page, so the paging state comes from the reply, not
/// from counting videos; VideosOnPage mixes camelCase and snake_case keys as the JSON spells them.
/// </summary>
[Serializable]
public class DownloadsPage
{
    public bool success;
    public string message;
    public int pageCount;
    public bool load_more_btn;
    public VideosOnPage[] videos;

    [Serializable]
    public class VideosOnPage
    {
        public int fileId;
        public string episodeName;
        public string seriesName;
        public string episodeLength;
        public string shortDescription;
        public string longDescription;
        public string thumbnailLink;
        public string downloadLink;
        public string streamMainLink;
        public string streamAlternativeLink;
        public int downloadable;
        public int offlineAvailable;
        public string fullName;
        public int accessible;
        public bool show;
        public string a_name;
        public string type;
        public string download_sd;
        public string download_hd;
        public string download_full_hd;
    }
}

[Serializable]
public class RecommendedData
{
    public bool success;
    public string message;
    public string title_color;
    public string name;

    public VideoElements[] videos;

    [Serializable]
    public class VideoElements
    {
        public int id;
        public string name;
        public string description;
        public string length;
        public string thumbnail;
        public string stream_main_link;
        public string stream_alternative_link;
        public string added_value;
        public string episode_number;
        public string season;
        public string serie;
        public int downloadable;
        public string fullName;
        public int accessible;
        public bool show;
        public string a_name;
        public string download_sd;
        public string download_backup_url;
    }
}

[Serializable]
public class CharacterData
{
    public bool success;
    public bool hide;
    public string message;
    /// <summary>
    /// The JSON key is serie, so the field keeps that spelling even though its type is
    /// SeriesBanner.
    /// </summary>
    public SeriesBanner serie;

    [Serializable]
    public class SeriesBanner
    {
        public string title;
        public string description;
        public string color;
        public string page_image;
        public string background_image;
        public string title_color;
        public string description_color;
    }
}

[Serializable]
public class SeriesData
{
    public bool success;
    public string message;
    public SeriesInfo[] series;

    [Serializable]
    public class SeriesInfo
    {
        public int id;
        public string image;
    }
}

[Serializable]
public class StatisticsData
{
    public bool success;
    public string message;
    public int video_count;
    public int audio_count;
    public int game_count;
    public int video_download;
    public int percent_math;
    public int percent_english;
    public int percent_facts_of_life;
    public int station_count;
    public int total_stations;
}

/// <summary>
/// PathData and GeneralData have identical fields but are separate types, so the path and general
/// objects stay distinct and one cannot be assigned to the other without copying.
/// </summary>
[Serializable]
public class StatisticsTopicData
{
    public bool success;
    public string message;
    public int percent;
    public int station_count;
    public int total_stations;
    public PathData path;
    public GeneralData general;

    [Serializable]
    public class PathData
    {
        public int games_played;
        public int videos_played;
        public int songs_played;
        public int videos_downloaded;
        public int subjects_count;
    }

    [Serializable]
    public class GeneralData
    {
        public int games_played;
        public int videos_played;
        public int songs_played;
        public int videos_downloaded;
        public int subjects_count;
    }
}

/// <summary>
/// VideoPlayed, SongPlayed and VideoDownloaded have the same six fields yet are three distinct
/// types; the key game_played fills an array of GamesPlayed.
/// </summary>
[Serializable]
public class Statistics_Played
{
    public bool success;
    public string message;
    public Subjects[] subjects;
    public GamesPlayed[] game_played;
    public VideoPlayed[] video_played;
    public SongPlayed[] song_played;
    public VideoDownloaded[] video_downloaded;

    [Serializable]
    public class Subjects
    {
        public string name;
    }

    [Serializable]
    public class GamesPlayed
    {
        public string game;
        public int count;
    }

    [Serializable]
    public class VideoPlayed
    {
        public int id;
        public string fullName;
        public int timeWatched;
        public string time;
        public string addedValue;
        public string thumbnail;
    }

    [Serializable]
    public class SongPlayed
    {
        public int id;
        public string fullName;
        public int timeWatched;
        public string time;
        public string addedValue;
        public string thumbnail;
    }

    [Serializable]
    public class VideoDownloaded
    {
        public int id;
        public string fullName;
        public int timeWatched;
        public string time;
        public string addedValue;
        public string thumbnail;
    }
}

/// <summary>
/// The nested classes are siblings inside ConfigJson: Subjects refers to Crowns, Stars and
/// Comments, and Crowns to VideoCrowns and GameCrowns, matching the JSON tree subjects.crowns.video
/// and so on.
/// </summary>
[Serializable]
public class ConfigJson
{
    public bool success;
    public string message;
    public int[] key_distribution;
    public int[] badges_scores;
    public Subjects subjects;
    public int downloadLimit;
    public int default_avatar;
    public int funnel_login_path;
    [Serializable]
    public class Subjects
    {
        public Crowns crowns;
        public Stars stars;
        public Comments[] comments;
    }
    [Serializable]
    public class Crowns
    {
        public VideoCrowns video;
        public GameCrowns game;
    }
    [Serializable]
    public class Stars
    {
        public int crowns_zero_stars;
        public int crowns_one_stars;
        public int crowns_two_stars;
    }
    [Serializable]
    public class Comments
    {
        /// <summary>
        /// Each entry pairs a to_value with an array of messages; nothing here enforces any order
        /// of the entries.
        /// </summary>
        public int to_value;
        public string[] messages;
    }
    [Serializable]
    public class VideoCrowns
    {
        public int zero_score_till_x_percents;
        public int max_score_from_x_percents;
    }
    /// <summary>
    /// All values are floats; short names such as SV, TV and AT are the JSON keys and must stay as
    /// they are.
    /// </summary>
    [Serializable]
    public class GameCrowns
    {
        public float SV;
        public float TV;
        public float AT;
        public float T_less_then_AT;
        public float T_more_then_AT;
        public float T_more_then_double_AT;
        public float S_first_try;
        public float S_second_try;
        public float S_third_till_five_try;
        public float S_after_five;
    }
}
