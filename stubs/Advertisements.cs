// Stand-in for Unity Ads (UnityEngine.Advertisements): no network. The SDK keeps an ad ready and
// reports Finished; only a test's own call sets it unready (no fill) or gives another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool noFill;
        public static ShowResult result = ShowResult.Finished;
        public static int showCount;
        static Advertisement() { Engine.reset += () => { noFill = false; result = ShowResult.Finished; showCount = 0; }; }

        public static bool IsReady() => !noFill;

        public static void Show(string placementId, ShowOptions options = null)
        {
            if (noFill) return;
            showCount++;
            options?.resultCallback?.Invoke(result);
        }
    }
}
