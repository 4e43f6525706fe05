using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Static counters shared across the game; each is sent as a GameAnalytics design event where it
/// changes.
/// </summary>
public class AnalyticsManager : MonoBehaviour {
    public static AnalyticsManager Instance;
    public static int RewardedAdsCount = 0;
    public static int DeadCountTotal = 0; //Total Dead (DeadCountStoryMode + DeadCountEscapeRoom)
    public static int DeadCountStoryMode = 0; //Total Dead di StoryMode
    public static int DeadCountEscapeRoom = 0; //Total dead di EscapeRoom
    public static int AttackCount = 0; //berapa kali terattack
    public static int BatteryDepleted = 0; //berapa kali terapleted
    public static int ReachEndingEpisode1 = 0; //berapa kali reach Episode1
    public static int DeadbyPocongStory = 0; //salah satu cause of death di StoryMode
    public static int DeadbyKuntiStory = 0; //salah satu cause of death di StoryMode
    public static int DeadbyPocongEscapeRoom = 0; //salah satu cause of death di EscapeRoom
    public static int DeadbyKuntiTimeOut = 0; //Dead by Kunti karena close to Timeout
    public static int DeadbyTraps = 0; //Dead by Traps
    public static int EscapeRoomPlayedCount = 0; //berapa kali main EscapeRoom
    public static int StoryModePlayedCount = 0; //berapa kali main StoryMode
    public static int ReachEndingEscapeRoom1Count = 0;
    public static int ReachEndingEscapeRoom2Count = 0;
    public static int ReachEndingEscapeRoom3Count = 0;
    public static int ReachEndingEscapeRoom4Count = 0;
    public static int ReachEndingEscapeRoom5Count = 0;

    void Awake() {
        Instance = this;
    }
    void Start() {
        // The total is derived once at start, so later increments of either part do not update it
        // until the next start.
        DeadCountTotal = DeadCountStoryMode + DeadCountEscapeRoom;
    }

    /// <summary>
    /// Sends a design event carrying a numeric value, such as a running count.
    /// </summary>
    public static void SendData(string EventName, float EventValue) {
        GameAnalytics.NewDesignEvent(EventName, EventValue);
    }
    public static void SendData(string EventName) {
        GameAnalytics.NewDesignEvent(EventName);
    }
}
