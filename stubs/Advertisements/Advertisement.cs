// Stand-in for Unity Ads (UnityEngine.Advertisements). No ad is ever shown: a placement reports ready, and Show
// answers its callback once with ShowResult.Failed, so no reward is given for an ad that was not watched.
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
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(ShowResult.Failed);
        }
    }
}
