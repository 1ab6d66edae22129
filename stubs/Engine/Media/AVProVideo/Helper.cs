// Stand-in for AVPro Video's Helper: the timeline range and time formatting the scripts call.
using System;

namespace RenderHeads.Media.AVProVideo
{
    public static class Helper
    {
        // The seekable span when the media reports one, else the whole duration from 0.
        public static TimeRange GetTimelineRange(double duration, TimeRanges seekable)
        {
            if (seekable != null && seekable.Count > 0)
            {
                return new TimeRange(seekable.MinTime, seekable.Duration);
            }
            return new TimeRange(0.0, duration);
        }

        // Seconds as "MM:SS", or "H:MM:SS" from an hour up; optionally with ".mmm".
        public static string GetTimeString(double timeSeconds, bool showMilliseconds = false)
        {
            if (double.IsNaN(timeSeconds) || double.IsInfinity(timeSeconds) || timeSeconds < 0.0)
            {
                timeSeconds = 0.0;
            }
            long totalMs = (long)Math.Floor(timeSeconds * 1000.0);
            long hours = totalMs / 3600000;
            long minutes = totalMs / 60000 % 60;
            long seconds = totalMs / 1000 % 60;
            long ms = totalMs % 1000;
            string text = hours > 0
                ? string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds)
                : string.Format("{0:00}:{1:00}", minutes, seconds);
            if (showMilliseconds)
            {
                text += "." + ms.ToString("000");
            }
            return text;
        }
    }
}
