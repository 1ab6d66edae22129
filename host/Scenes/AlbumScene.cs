/*
 * Builds the album scene with the shared series-page builder, handing it SongScene.
 */
namespace Host
{
    public static partial class Scenes
    {
        static void BuildAlbumScene()
        {
            BuildSeriesPage("SongScene");
        }
    }
}
