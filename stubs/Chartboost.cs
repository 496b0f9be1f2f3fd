// Stand-in for the Chartboost SDK, which can't be had here and is not rebuilt: only the calls the
// ad object makes. There is no network: a cached ad is held from the next frame, unless HasFill
// is off, and a show is a console line that uses it up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBLocation
    {
        Default,
        Startup,
        MainMenu,
        GameOver,
        LevelComplete,
        Achievements
    }

    public static class Chartboost
    {
        /// <summary>
        /// Off, no cache call gets an ad. Only tests and the example set it.
        /// </summary>
        public static bool HasFill = true;
        private static readonly HashSet<string> held = new HashSet<string>();

        public static void cacheInterstitial(CBLocation location) => Cache("interstitial at " + location);
        public static bool hasInterstitial(CBLocation location) => held.Contains("interstitial at " + location);
        public static void showInterstitial(CBLocation location) => Show("interstitial at " + location);
        public static void cacheRewardedVideo(CBLocation location) => Cache("rewarded video at " + location);
        public static bool hasRewardedVideo(CBLocation location) => held.Contains("rewarded video at " + location);
        public static void showRewardedVideo(CBLocation location) => Show("rewarded video at " + location);
        public static void cacheMoreApps(CBLocation location) => Cache("more apps at " + location);
        public static bool hasMoreApps(CBLocation location) => held.Contains("more apps at " + location);
        public static void showMoreApps(CBLocation location) => Show("more apps at " + location);

        private static void Cache(string ad)
        {
            Host.NextFrame(() =>
            {
                if (HasFill)
                {
                    held.Add(ad);
                }
            });
        }

        private static void Show(string ad)
        {
            if (held.Remove(ad))
            {
                Console.WriteLine("Chartboost " + ad + " shown");
            }
        }
    }
}
