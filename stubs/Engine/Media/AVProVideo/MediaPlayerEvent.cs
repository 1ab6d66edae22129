// Stand-in for AVPro Video's MediaPlayerEvent and ErrorCode: listeners called in order with the player, event and error.
using System;
using System.Collections.Generic;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100,
        DecodeFailed = 200,
    }

    /// <summary>
    /// Unlike AVPro's class, which derives from UnityEvent, this stub holds only listeners added
    /// from code, so listeners set in the Inspector are never called.
    /// </summary>
    public class MediaPlayerEvent
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
            SubtitleChange,
            Stalled,
            Unstalled,
            ResolutionChanged,
            StartedSeeking,
            FinishedSeeking,
            StartedBuffering,
            FinishedBuffering,
            PropertiesChanged,
            PlaylistItemChanged,
            PlaylistFinished,
            TextTracksChanged,
            Paused,
            Unpaused,
        }

        readonly List<Action<MediaPlayer, EventType, ErrorCode>> listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        public void RemoveListener(Action<MediaPlayer, EventType, ErrorCode> call)
        {
            int index = listeners.IndexOf(call);
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(MediaPlayer player, EventType eventType, ErrorCode code)
        {
            foreach (Action<MediaPlayer, EventType, ErrorCode> call in listeners.ToArray())
            {
                call(player, eventType, code);
            }
        }
    }
}
