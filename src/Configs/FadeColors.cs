/*
 * Asset that maps a scene name to the fade color for that scene's transition, reading six colors
 * from one serializable TransitionColors group set in the inspector.
 */
using UnityEngine;

namespace Configs
{
    [CreateAssetMenu(fileName = "FadeColors", menuName = "Config/FadeColors", order = 1)]
    public class FadeColors : ScriptableObject
    {
        public TransitionColors TransitionColors;

        public Color GetColorBySceneName(string sceneName)
        {
            // Names must match exactly, including case.
            switch (sceneName)
            {
                case "PathMap":
                    return TransitionColors.mapFadeColor;
                
                case "VideoScene":
                    return TransitionColors.vodFadeColor;
                
                case "GamesScene":
                    return TransitionColors.gamesFadeColor;

                case "SongScene":
                    return TransitionColors.songsFadeColor;

                case "DownloadScene":
                    return TransitionColors.downloadsFadeColor;

                case "CharacterZone":
                    return TransitionColors.avatarFadeColor;

                // Any other name, null included, gets the map color, the same result as "PathMap".
                default:
                    return TransitionColors.mapFadeColor;

            }
        }
    }

    [System.Serializable]
    public class TransitionColors
    {
        public Color mapFadeColor;
        public Color vodFadeColor;
        public Color gamesFadeColor;
        public Color songsFadeColor;
        public Color downloadsFadeColor;
        public Color avatarFadeColor;
    }
}
