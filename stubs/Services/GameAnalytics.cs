// Plain stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): logs what it is asked.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

    public static class GameAnalytics
    {
        public static void Initialize() => Debug.Log("GameAnalytics: Initialize");

        /// <summary>
        /// This only logs; the real SDK sends progression events to the GameAnalytics service.
        /// </summary>
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) =>
            Debug.Log("GameAnalytics: progression " + status + " " + progression01 + ":" + progression02);

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) =>
            Debug.Log("GameAnalytics: progression " + status + " " + progression01 + ":" + progression02 + " score " + score);
    }
}
