// Stand-in for a media file or stream as the video players see it: its length and whether it opens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    internal static class MediaSource
    {
        public const double DefaultSeconds = 60.0;

        static readonly Dictionary<string, double> lengths = new Dictionary<string, double>();

        public static void SetLength(string path, double seconds)
        {
            lock (lengths)
            {
                lengths[path ?? ""] = seconds;
            }
        }

        // Length in seconds: the media's own setting (under any of its names), else GAME_MEDIA_SECONDS, else 60 s.
        public static double LengthOf(params string[] names)
        {
            lock (lengths)
            {
                foreach (string name in names)
                {
                    double seconds;
                    if (lengths.TryGetValue(name ?? "", out seconds))
                    {
                        return Math.Max(0.0, seconds);
                    }
                }
            }
            string setting = Environment.GetEnvironmentVariable("GAME_MEDIA_SECONDS");
            double value;
            if (!string.IsNullOrEmpty(setting)
                && double.TryParse(setting, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return Math.Max(0.0, value);
            }
            return DefaultSeconds;
        }

        // True when the media cannot be opened: a local file that is absent (the first name is the full path).
        public static bool Fails(params string[] names)
        {
            string local = LocalPath(names.Length > 0 ? names[0] : null);
            return local != null && !File.Exists(local);
        }

        // The file a path names, or null for a remote stream.
        public static string LocalPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                return uri.IsFile ? uri.LocalPath : null;
            }
            return path;
        }
    }

    public static partial class Player
    {
        // Sets the length in seconds of the media at this path or URL (else GAME_MEDIA_SECONDS, else 60 s).
        public static void SetMediaLength(string pathOrUrl, double seconds)
        {
            MediaSource.SetLength(pathOrUrl, seconds);
        }
    }
}
