// Stand-in for AVPro Video's MediaPath and MediaPathType: a path and what it is relative to.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType
    {
        AbsolutePathOrURL,
        RelativeToProjectFolder,
        RelativeToStreamingAssetsFolder,
        RelativeToDataFolder,
        RelativeToPersistentDataFolder,
    }

    public class MediaPath
    {
        public MediaPath()
        {
            Path = string.Empty;
            PathType = MediaPathType.RelativeToStreamingAssetsFolder;
        }

        public MediaPath(string path, MediaPathType pathType)
        {
            Path = path;
            PathType = pathType;
        }

        public string Path { get; set; }

        public MediaPathType PathType { get; set; }

        public string GetResolvedFullPath()
        {
            if (string.IsNullOrEmpty(Path))
            {
                return Path;
            }
            switch (PathType)
            {
                case MediaPathType.RelativeToStreamingAssetsFolder:
                    return System.IO.Path.Combine(Application.streamingAssetsPath, Path);
                case MediaPathType.RelativeToPersistentDataFolder:
                    return System.IO.Path.Combine(Application.persistentDataPath, Path);
                // This stub resolves project-folder and data-folder paths against the process's
                // current directory with Path.GetFullPath, whereas AVPro Video joins them to the
                // project folder or to Application.dataPath.
                case MediaPathType.RelativeToProjectFolder:
                case MediaPathType.RelativeToDataFolder:
                    return System.IO.Path.GetFullPath(Path);
                default:
                    return Path;
            }
        }

        public override string ToString()
        {
            return PathType + ":" + Path;
        }
    }
}
