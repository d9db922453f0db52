// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt here:
// always ready, and a shown ad is watched to the end.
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
        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ad shown: " + (string.IsNullOrEmpty(placementId) ? "default" : placementId));
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
