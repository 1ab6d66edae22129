// Stand-in for Unity's VideoClip: a named clip whose length comes from the media setting.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public VideoClip()
        {
        }

        public VideoClip(string path)
        {
            name = path;
            originalPath = path;
        }

        public string originalPath { get; set; }

        public double length { get { return MediaSource.LengthOf(originalPath ?? name); } }

        public double frameRate { get { return 30.0; } }

        public ulong frameCount { get { return (ulong)(length * frameRate); } }
    }
}
