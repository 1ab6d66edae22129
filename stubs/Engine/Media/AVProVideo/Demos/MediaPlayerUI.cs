// Stand-in for the project's edited copy of AVPro Video's demo MediaPlayerUI: the demo's play/pause toggle, time slider and time text, the thumbnail player, and the video-start notice; draws nothing.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo.Demos
{
    public class MediaPlayerUI : MonoBehaviour
    {
        public MediaPlayer _mediaPlayer;
        public MediaPlayer _thumbnailMediaPlayer;
        public Slider _sliderTime;
        public Text _textTime;

        public bool videoStarted;

        bool _wasPlayingBeforeTimelineDrag;

        public void OnVideoStart()
        {
            videoStarted = true;
        }

        void Start()
        {
            if (_sliderTime != null)
            {
                // As the demo does: pressing the time slider pauses and seeks, dragging seeks, letting go resumes.
                EventTrigger trigger = _sliderTime.gameObject.GetComponent<EventTrigger>() ?? _sliderTime.gameObject.AddComponent<EventTrigger>();
                AddTrigger(trigger, EventTriggerType.PointerDown, OnTimeSliderBeginDrag);
                AddTrigger(trigger, EventTriggerType.Drag, OnTimeSliderDrag);
                AddTrigger(trigger, EventTriggerType.PointerUp, OnTimeSliderEndDrag);
            }
        }

        static void AddTrigger(EventTrigger trigger, EventTriggerType id, System.Action action)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = id;
            entry.callback.AddListener(data => action());
            trigger.triggers.Add(entry);
        }

        public void TogglePlayPause()
        {
            if (_mediaPlayer && _mediaPlayer.Control != null)
            {
                if (_mediaPlayer.Control.IsPlaying())
                {
                    _mediaPlayer.Pause();
                }
                else
                {
                    _mediaPlayer.Play();
                }
            }
        }

        TimeRange GetTimelineRange()
        {
            return Helper.GetTimelineRange(_mediaPlayer.Info.GetDuration(), _mediaPlayer.Control.GetSeekableTimes());
        }

        void OnTimeSliderBeginDrag()
        {
            if (_mediaPlayer && _mediaPlayer.Control != null)
            {
                _wasPlayingBeforeTimelineDrag = _mediaPlayer.Control.IsPlaying();
                if (_wasPlayingBeforeTimelineDrag)
                {
                    _mediaPlayer.Pause();
                }
                OnTimeSliderDrag();
            }
        }

        void OnTimeSliderDrag()
        {
            if (_mediaPlayer && _mediaPlayer.Control != null)
            {
                TimeRange range = GetTimelineRange();
                _mediaPlayer.Control.Seek(range.startTime + (_sliderTime.value * range.duration));
            }
        }

        void OnTimeSliderEndDrag()
        {
            if (_mediaPlayer && _mediaPlayer.Control != null && _wasPlayingBeforeTimelineDrag)
            {
                _mediaPlayer.Play();
                _wasPlayingBeforeTimelineDrag = false;
            }
        }

        // The slider and the text follow the playhead, as the demo's Update does.
        void Update()
        {
            if (!_mediaPlayer || _mediaPlayer.Control == null)
            {
                return;
            }
            TimeRange range = GetTimelineRange();
            double time = _mediaPlayer.Control.GetCurrentTime() - range.startTime;
            if (_sliderTime != null && range.duration > 0.0)
            {
                _sliderTime.SetValueWithoutNotify((float)(time / range.duration));
            }
            if (_textTime != null)
            {
                _textTime.text = Helper.GetTimeString(time) + " / " + Helper.GetTimeString(range.duration);
            }
        }
    }
}
