// Stand-in for Unity Ads (namespace UnityEngine.Advertisements; a stand-in: the SDK is not on this
// machine). No ad is shown: Show reports through Engine.Report and ends at once, Finished once
// Initialize was called, Failed before.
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
        // The player is a phone (Application.platform is Android).
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady() { return isInitialized; }

        /// placementId null is the default placement.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            string placement = placementId ?? "default";
            ShowResult result = ShowResult.Failed;
            if (isInitialized)
            {
                isShowing = true;
                Engine.Report("UnityAds: shown " + placement);
                isShowing = false;
                result = ShowResult.Finished;
            }
            else
                Engine.Report("UnityAds: " + placement + " failed, not initialized");
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
