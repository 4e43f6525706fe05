// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): records each design event in order.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<(string name, float? value)> designEvents = new List<(string, float?)>();
        static GameAnalytics() { UnityEngine.Engine.reset += designEvents.Clear; }

        public static void NewDesignEvent(string eventName) => designEvents.Add((eventName, null));
        public static void NewDesignEvent(string eventName, float eventValue) => designEvents.Add((eventName, eventValue));
    }
}
