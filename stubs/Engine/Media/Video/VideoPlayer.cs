// Stand-in for Unity's VideoPlayer: prepares a clip or URL, plays on a clock that advances with frames and raises its events; draws nothing.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1,
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4,
    }

    // A MonoBehaviour here (Unity's derives from Behaviour) so that the frame loop calls its Update.
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        /// <summary>
        /// Only these four of Unity's events exist here, so seekCompleted, frameReady and the rest
        /// are never raised.
        /// </summary>
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        enum State
        {
            Idle,
            Preparing,
            Prepared,
            Failed,
        }

        State state = State.Idle;
        string urlValue = string.Empty;
        VideoClip clipValue;
        bool playRequested;
        bool playing;
        bool startedRaised;
        double clockTime;
        double mediaLength;

        public VideoPlayer()
        {
            playOnAwake = true;
            frameRate = 30f;
            renderMode = VideoRenderMode.CameraFarPlane;
        }

        public bool playOnAwake { get; set; }

        public bool isLooping { get; set; }

        public VideoRenderMode renderMode { get; set; }

        /// <summary>
        /// Always 30 here, whatever the clip or URL, while Unity reports the source's own frame
        /// rate.
        /// </summary>
        public float frameRate { get; private set; }

        public VideoSource source { get; set; }

        public string url
        {
            get { return urlValue; }
            set
            {
                urlValue = value ?? string.Empty;
                source = VideoSource.Url;
                Release();
            }
        }

        public VideoClip clip
        {
            get { return clipValue; }
            set
            {
                clipValue = value;
                source = VideoSource.VideoClip;
                Release();
            }
        }

        public bool isPrepared { get { return state == State.Prepared; } }

        public bool isPlaying { get { return playing; } }

        public bool isPaused { get { return state == State.Prepared && !playing; } }

        public double length { get { return isPrepared ? mediaLength : 0.0; } }

        public double time
        {
            get { return clockTime; }
            // The clock jumps at once, clamped to the length when prepared; Unity seeks
            // asynchronously and reports the end of a seek through seekCompleted, which this stub
            // lacks.
            set { clockTime = System.Math.Max(0.0, isPrepared ? System.Math.Min(value, mediaLength) : value); }
        }

        public long frame
        {
            get { return (long)(clockTime * frameRate); }
            set { time = value / (double)frameRate; }
        }

        public ulong frameCount { get { return (ulong)(length * frameRate); } }

        // Readiness, or an error for an absent file, comes on a following frame.
        public void Prepare()
        {
            if (state == State.Idle || state == State.Failed)
            {
                state = State.Preparing;
            }
        }

        public void Play()
        {
            playRequested = true;
            if (state == State.Prepared)
            {
                playing = true;
            }
            else
            {
                Prepare();
            }
        }

        public void Pause()
        {
            playRequested = false;
            playing = false;
        }

        public void Stop()
        {
            Release();
            clockTime = 0.0;
        }

        void OnEnable()
        {
            if (playOnAwake && HasSource())
            {
                Play();
            }
        }

        void Update()
        {
            if (state == State.Preparing)
            {
                FinishPreparing();
                return;
            }
            if (state != State.Prepared || !playing)
            {
                return;
            }
            if (!startedRaised)
            {
                startedRaised = true;
                if (started != null)
                {
                    started(this);
                }
                return;
            }
            // The clock moves by Time.deltaTime alone, with no playback speed or time-source
            // settings such as Unity offers.
            clockTime += Time.deltaTime;
            if (clockTime < mediaLength)
            {
                return;
            }
            if (isLooping && mediaLength > 0.0)
            {
                clockTime %= mediaLength;
            }
            else
            {
                clockTime = mediaLength;
                playing = false;
                playRequested = false;
            }
            if (loopPointReached != null)
            {
                loopPointReached(this);
            }
        }

        void FinishPreparing()
        {
            if (!HasSource())
            {
                state = State.Failed;
                RaiseError("No video source set.");
                return;
            }
            string path = source == VideoSource.Url ? url : clip.originalPath;
            if (source == VideoSource.Url && MediaSource.Fails(path))
            {
                state = State.Failed;
                playing = false;
                playRequested = false;
                RaiseError("Cannot read file " + path);
                return;
            }
            mediaLength = source == VideoSource.Url ? MediaSource.LengthOf(path) : clip.length;
            state = State.Prepared;
            playing = playRequested;
            if (prepareCompleted != null)
            {
                prepareCompleted(this);
            }
        }

        // As in Unity, the error is logged only when nobody listens for it.
        void RaiseError(string message)
        {
            if (errorReceived != null)
            {
                errorReceived(this, message);
            }
            else
            {
                Debug.LogError("VideoPlayer: " + message);
            }
        }

        bool HasSource()
        {
            return source == VideoSource.Url ? !string.IsNullOrEmpty(url) : clip != null;
        }

        void Release()
        {
            state = State.Idle;
            playRequested = false;
            playing = false;
            startedRaised = false;
            mediaLength = 0.0;
        }
    }
}
