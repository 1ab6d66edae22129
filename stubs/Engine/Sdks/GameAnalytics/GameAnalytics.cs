// Stand-in for the GameAnalytics SDK: each call is written to the log with its event name and values.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only logs; unlike the real SDK, it reads no game keys and starts no session.
        /// </summary>
        public static void Initialize()
        {
            Debug.Log("[analytics] GameAnalytics.Initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("[analytics] GameAnalytics.NewDesignEvent " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("[analytics] GameAnalytics.NewDesignEvent " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("[analytics] GameAnalytics.NewProgressionEvent " + progressionStatus + " " + progression01);
        }
    }
}
