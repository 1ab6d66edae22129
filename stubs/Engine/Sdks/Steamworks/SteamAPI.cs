// Stand-in for Steamworks.NET's SteamAPI, SteamUser and SteamFriends: Steam is not running here, so Init fails and no user is logged on.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public static class SteamUser
    {
        public static bool BLoggedOn()
        {
            return false;
        }

        public static CSteamID GetSteamID()
        {
            return CSteamID.Nil;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return "";
        }
    }
}
