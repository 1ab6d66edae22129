// Stand-in for AVPro Video's IMediaControl and IMediaInfo: playback control and media facts (times in seconds).

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(double time);
        void SeekFast(double time);
        double GetCurrentTime();
        bool IsPlaying();
        bool IsPaused();
        bool IsFinished();
        bool IsLooping();
        void SetLooping(bool looping);
        void SetVolume(float volume);
        float GetVolume();
        void MuteAudio(bool mute);
        bool IsMuted();
        bool CanPlay();
        bool HasMetaData();
        TimeRanges GetSeekableTimes();
        TimeRanges GetBufferedTimes();
    }

    public interface IMediaInfo
    {
        double GetDuration();
        int GetVideoWidth();
        int GetVideoHeight();
    }
}
