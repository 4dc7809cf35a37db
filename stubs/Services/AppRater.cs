// Plain stand-in for the store rating dialog (PELRINEX.AppRater): logs what it is asked.
using UnityEngine;

namespace PELRINEX
{
    public static class AppRater
    {
        public static void SetFirstShowTime(int time) => Debug.Log("AppRater: SetFirstShowTime " + time);
        public static void ShowRatingDialog() => Debug.Log("AppRater: ShowRatingDialog");
    }
}
