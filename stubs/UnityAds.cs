// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements). Not the ad service: a plain stand-in, ready
// once initialised, that prints what it is asked and reports each video as finished unless a test asks for
// another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;
        /// <summary>What the next video reports; a test may set it.</summary>
        internal static ShowResult nextResult = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            initialized = true;
            PlayerLoop.Log("UnityAds: Initialize " + gameId);
        }

        public static bool IsReady() => initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            PlayerLoop.Log("UnityAds: Show video, " + nextResult);
            options?.resultCallback?.Invoke(nextResult);
        }
    }
}
