/*
 * Builds the song scene wholly through BuildMediaList, adding nothing here.
 */
namespace Host
{
    public static partial class Scenes
    {
        static void BuildSongScene()
        {
            BuildMediaList();
        }
    }
}
