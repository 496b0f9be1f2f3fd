// Stand-in for Unity Ads, which can't be had here and is not rebuilt: only the calls the ad object
// makes. There is no network: every placement is ready from the frame after Initialize, unless
// HasFill is off, and a show is a console line.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Off, no placement is ready. Only tests and the example set it.
        /// </summary>
        public static bool HasFill = true;
        private static bool initialized;
        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId)
        {
            Host.NextFrame(() => initialized = true);
        }

        public static bool IsReady(string placementId = null)
        {
            return initialized && HasFill;
        }

        public static void Show(string placementId = null)
        {
            if (IsReady(placementId))
            {
                isShowing = true;
                Console.WriteLine("Unity Ads shown at " + (placementId ?? "the default placement"));
                isShowing = false;
            }
        }
    }
}
