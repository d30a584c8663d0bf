// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown. An ad is
// ready and watched to the end unless a test says otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult outcome = ShowResult.Finished;

        public static bool IsReady() => ready;
        public static bool IsReady(string placementId) => ready;
        public static void Show(string placementId, ShowOptions options) => options.resultCallback?.Invoke(outcome);
    }
}
