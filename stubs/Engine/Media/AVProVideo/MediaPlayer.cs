// Stand-in for AVPro Video's MediaPlayer: opens a path, raises its events in order, and plays on a clock that advances with frames; draws nothing.
using System;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        enum State
        {
            Closed,
            Failing,
            Failed,
            Opening,
            Ready,
        }

        PlayerControl control;
        MediaPlayerEvent events;
        MediaPlayer eventsOwner;

        State state = State.Closed;
        int openingStep;
        string openedPath;
        double duration;
        double time;
        bool playRequested;
        bool autoStart;
        bool playing;
        bool finished;
        bool startedRaised;
        bool hasMetaData;
        bool canPlay;
        bool loop;
        /// <summary>
        /// Volume and mute are only stored in this stub and no sound is played, whereas AVPro Video
        /// applies them to the media's audio.
        /// </summary>
        float volume = 1f;
        bool muted;

        public MediaPlayer()
        {
            AutoOpen = true;
            AutoStart = true;
            PlaybackRate = 1f;
            MediaPath = new MediaPath();
        }

        public bool AutoOpen { get; set; }

        public bool AutoStart { get; set; }

        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        public float PlaybackRate { get; set; }

        public float AudioVolume
        {
            get { return volume; }
            set { volume = Mathf.Clamp01(value); }
        }

        // The path opened at Start when AutoOpen is set, and the last path opened.
        public MediaPath MediaPath { get; set; }

        public IMediaControl Control { get { return Own(); } }

        public IMediaInfo Info { get { return Own(); } }

        // Each player keeps its own listeners, also when it was copied from another.
        public MediaPlayerEvent Events
        {
            get
            {
                if (events == null || !ReferenceEquals(eventsOwner, this))
                {
                    events = new MediaPlayerEvent();
                    eventsOwner = this;
                }
                return events;
            }
        }

        public bool OpenMedia(bool autoPlay = true)
        {
            return OpenMedia(MediaPath, autoPlay);
        }

        public bool OpenMedia(MediaPathType pathType, string path, bool autoPlay = true)
        {
            return OpenMedia(new MediaPath(path, pathType), autoPlay);
        }

        // The media's events follow on the next frames: MetaDataReady, ReadyToPlay, FirstFrameReady,
        // then Started once it plays; or Error when the media cannot be opened.
        public bool OpenMedia(MediaPath path, bool autoPlay = true)
        {
            if (path == null || string.IsNullOrEmpty(path.Path))
            {
                Debug.LogError("[AVProVideo] No file path specified");
                return false;
            }
            CloseMedia();
            MediaPath = new MediaPath(path.Path, path.PathType);
            openedPath = path.GetResolvedFullPath();
            // As AVPro's auto start: it plays once ready, even after a Pause or Stop while opening.
            autoStart = autoPlay;
            if (MediaSource.Fails(openedPath, path.Path))
            {
                state = State.Failing;
            }
            else
            {
                state = State.Opening;
                openingStep = 0;
            }
            return true;
        }

        public void CloseMedia()
        {
            bool wasOpen = state != State.Closed;
            ResetMedia();
            if (wasOpen)
            {
                Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            }
        }

        public void Play()
        {
            Own().Play();
        }

        public void Pause()
        {
            Own().Pause();
        }

        public void Stop()
        {
            Own().Stop();
        }

        // The media here is never a live stream, so there is no live edge to seek to.
        public void SeekToLiveTime(double offset = 0.0)
        {
        }

        void Start()
        {
            if (AutoOpen && state == State.Closed && MediaPath != null && !string.IsNullOrEmpty(MediaPath.Path))
            {
                OpenMedia(MediaPath, AutoStart);
            }
        }

        // At most one event a frame; state is settled before listeners run, since they may open new media.
        void Update()
        {
            switch (state)
            {
                case State.Failing:
                    state = State.Failed;
                    Debug.LogError("[AVProVideo] Loading failed: " + openedPath);
                    Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                    return;
                case State.Opening:
                    StepOpening();
                    return;
                case State.Ready:
                    StepPlaying();
                    return;
            }
        }

        void OnDestroy()
        {
            ResetMedia();
        }

        void StepOpening()
        {
            openingStep++;
            if (openingStep == 1)
            {
                duration = MediaSource.LengthOf(openedPath, MediaPath.Path);
                hasMetaData = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
            }
            else if (openingStep == 2)
            {
                canPlay = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
            }
            else
            {
                state = State.Ready;
                playing = playRequested || autoStart;
                autoStart = false;
                Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
            }
        }

        void StepPlaying()
        {
            if (!playing)
            {
                return;
            }
            if (!startedRaised)
            {
                startedRaised = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
                return;
            }
            // In this stub the playhead is a counter advanced by Time.deltaTime times PlaybackRate
            // each frame, so it follows Unity's time scale and frame hitches, whereas AVPro Video
            // takes the current time from the media being decoded.
            time += Time.deltaTime * PlaybackRate;
            if (time < duration)
            {
                return;
            }
            if (loop && duration > 0.0)
            {
                time %= duration;
                return;
            }
            time = duration;
            playing = false;
            playRequested = false;
            finished = true;
            Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }

        void ResetMedia()
        {
            state = State.Closed;
            openingStep = 0;
            openedPath = null;
            duration = 0.0;
            time = 0.0;
            playRequested = false;
            autoStart = false;
            playing = false;
            finished = false;
            startedRaised = false;
            hasMetaData = false;
            canPlay = false;
        }

        PlayerControl Own()
        {
            if (control == null || !ReferenceEquals(control.Owner, this))
            {
                control = new PlayerControl(this);
            }
            return control;
        }

        TimeRanges WholeMedia()
        {
            return hasMetaData ? new TimeRanges(new TimeRange(0.0, duration)) : new TimeRanges();
        }

        sealed class PlayerControl : IMediaControl, IMediaInfo
        {
            readonly MediaPlayer p;

            public PlayerControl(MediaPlayer player)
            {
                p = player;
            }

            public MediaPlayer Owner { get { return p; } }

            // Before the first frame this only asks for playback to begin once ready.
            public void Play()
            {
                if (p.state == State.Closed || p.state == State.Failing || p.state == State.Failed)
                {
                    return;
                }
                p.playRequested = true;
                if (p.state == State.Ready)
                {
                    if (p.finished)
                    {
                        p.finished = false;
                        p.time = 0.0;
                    }
                    p.playing = true;
                }
            }

            public void Pause()
            {
                p.playRequested = false;
                p.playing = false;
            }

            // Stops playback where it is, as AVPro's Stop does; it does not rewind.
            public void Stop()
            {
                Pause();
            }

            public void Seek(double time)
            {
                if (!p.hasMetaData)
                {
                    return;
                }
                p.time = Math.Max(0.0, Math.Min(time, p.duration));
                if (p.time < p.duration)
                {
                    p.finished = false;
                }
            }

            public void SeekFast(double time)
            {
                Seek(time);
            }

            public double GetCurrentTime()
            {
                return p.time;
            }

            public bool IsPlaying()
            {
                return p.playing;
            }

            public bool IsPaused()
            {
                return p.state == State.Ready && !p.playing && !p.finished;
            }

            public bool IsFinished()
            {
                return p.finished;
            }

            public bool IsLooping()
            {
                return p.loop;
            }

            public void SetLooping(bool looping)
            {
                p.loop = looping;
            }

            public void SetVolume(float volume)
            {
                p.AudioVolume = volume;
            }

            public float GetVolume()
            {
                return p.volume;
            }

            public void MuteAudio(bool mute)
            {
                p.muted = mute;
            }

            public bool IsMuted()
            {
                return p.muted;
            }

            public bool CanPlay()
            {
                return p.canPlay;
            }

            public bool HasMetaData()
            {
                return p.hasMetaData;
            }

            public TimeRanges GetSeekableTimes()
            {
                return p.WholeMedia();
            }

            /// <summary>
            /// This stub reports the whole duration as buffered as soon as metadata exists, whereas
            /// AVPro Video reports only what the platform player has actually buffered, which can
            /// be partial for streamed media.
            /// </summary>
            public TimeRanges GetBufferedTimes()
            {
                return p.WholeMedia();
            }

            public double GetDuration()
            {
                return p.duration;
            }

            /// <summary>
            /// Width and height are a fixed 1920 by 1080 in this stub once metadata is loaded,
            /// whereas AVPro Video reports the opened video's own size.
            /// </summary>
            public int GetVideoWidth()
            {
                return p.hasMetaData ? 1920 : 0;
            }

            public int GetVideoHeight()
            {
                return p.hasMetaData ? 1080 : 0;
            }
        }
    }
}
