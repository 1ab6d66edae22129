// Stand-in-only control: the application going to the background and back, as a phone reports it.
using System.Linq;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>Sends OnApplicationPause(paused) to every active script, as Unity does when the app is put in the background (true) and brought back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in LiveBehaviours().Where(b => b.awoken && b.isEnabled && b.gameObject.activeInHierarchy))
            {
                Message(b, "OnApplicationPause", paused);
            }
        }
    }
}
