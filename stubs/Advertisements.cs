// Stand-in for Unity Ads (UnityEngine.Advertisements): no network. The SDK keeps an ad ready and
// reports Finished; only a test's own call sets it unready (no fill) or gives another result.
using System;
using System.Collections.Generic;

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
        public static readonly Dictionary<string, int> shown = new Dictionary<string, int>();
        static Advertisement() { Engine.reset += () => { noFill = false; result = ShowResult.Finished; shown.Clear(); }; }

        public static bool IsReady() => !noFill;

        public static void Show(string placementId, ShowOptions options = null)
        {
            if (noFill) return;
            shown[placementId] = shown.GetValueOrDefault(placementId) + 1;
            options?.resultCallback?.Invoke(result);
        }
    }
}
