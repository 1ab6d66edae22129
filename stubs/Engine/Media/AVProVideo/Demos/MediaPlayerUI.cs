// Stand-in for the project's edited copy of AVPro Video's demo MediaPlayerUI: holds the thumbnail player and hears of the video start; draws nothing.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo.Demos
{
    public class MediaPlayerUI : MonoBehaviour
    {
        public MediaPlayer _thumbnailMediaPlayer;

        public bool videoStarted;

        public void OnVideoStart()
        {
            videoStarted = true;
        }
    }
}
