/*
 * Plays escape rooms: menu locks and best times, stage clearing, the room clock and the KUNTI
 * timer, enemies, traps, candle doors and endings. Positions are stage-relative through In, which
 * adds an x, z offset to Scene.StagePosition. PlayRoom starts a room with the earlier rooms marked
 * done, and GoToStage skips forward by forcing the next-stage panel, so a test can begin at any
 * stage. UseIn walks to such a point and presses action; LightCandles relies on a stage laying its
 * matches at (-5, -5) and its candles along z 4.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class RoomTests : GameTest
{
    static GameManager Game => GameManager.Instance;
    static MiniGamesManager Rooms => MiniGamesManager.instance;
    /// <summary>
    /// For example In(2, -8, 0) is 8 units along negative x from stage 2's position, at the same z.
    /// </summary>
    static Vector3 In(int stage, float x, float z) => Scene.StagePosition(stage) + new Vector3(x, 0, z);
    /// <summary>
    /// Find only returns an active object, so Stage&lt;n&gt; must be the current stage; ChildNamed
    /// gives null when no direct child has the name.
    /// </summary>
    static GameObject InStage(int stage, string name) => Find("Stage" + stage).ChildNamed(name);

    void UseIn(int stage, float x, float z, float wait = 1.6f)
    {
        WalkTo(In(stage, x, z));
        Run("call PlayerScript.ButtonAction", FormattableString.Invariant($"wait {wait}"));
    }

    /// <summary>Picks the stage's matches and lights its first candles.</summary>
    void LightCandles(int stage, int count)
    {
        UseIn(stage, -5, -5);
        // Candle i sits at x -10 + 5i, so three candles are at -10, -5 and 0, and five reach 10.
        for (int i = 0; i < count; i++) UseIn(stage, -10 + i * 5, 4);
    }

    [Fact]
    public void TheEscapeRoomMenuIsLockedUntilChapterOneThenShowsLocksAndBestTimes()
    {
        // Without CHP1Done the escape room button only shows a popup, and the scene stays on
        // episodes.
        Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonEpisodeEscapeRoom");
        Assert.True(Active("UIPopUpMiniGames"));
        Assert.Equal(GAME_SCENE.EPISODE_SCENE, GameController.CurSCene);
        PlayerPrefs.SetInt("CHP1Done", 1);
        PlayerPrefs.SetFloat("BestTimer1", 42.5f);
        Run("call UIMenuManager.ButtonEpisodeEscapeRoom");
        Assert.Equal(GAME_SCENE.ESCAPEROOM_SCENE, GameController.CurSCene);
        // With BestTimer1 stored, rooms 1 and 2 are open and 3 to 5 locked, matching PlayRoom,
        // which stores a best time for each earlier room.
        Assert.Equal(new[] { false, false, true, true, true }, Enumerable.Range(1, 5).Select(i => Active("LockRoom" + i)));
        // 42.5 seconds shows as 00:42:500, minutes, seconds and milliseconds; a room without a
        // time shows dashes.
        Assert.Equal("00:42:500", UIMenuManager.Instance.BestTimerEachStage[0].text);
        Assert.Equal("--:--:--", UIMenuManager.Instance.BestTimerEachStage[1].text);
        // Pressing a locked room plays the cancel sound and stays in the menu.
        Run("call UIMenuManager.ButtonPlayMiniGames3");
        Assert.Equal(GAME_SCENE.ESCAPEROOM_SCENE, GameController.CurSCene);
        Assert.Contains("UI_Button_Cancel", AudioController.playing);
        Run("call UIMenuManager.ButtonBackEpisodeEscapeRoom");
        Assert.True(Active("UIEpisode"));
        Assert.False(Active("UIEpisodeEscapeRoom"));
    }

    [Fact]
    public void ARoomStageIsClearedWithItsKeyAndTheNextStageLoads()
    {
        PlayRoom(1);
        Assert.Equal(GAME_SCENE.MINIGAMES, GameController.CurSCene);
        Assert.Equal(In(0, 0, -10), PlayerScript.playerTransform.position);
        Assert.Equal("AM_EscapeRoom", AudioController.music);
        Run("wait 2");
        // After 2 seconds the clock reads about 2 and the fill has dropped from 1 to about 0.93.
        Assert.InRange(Rooms.bestTimer, 1.9f, 2.1f);
        Assert.InRange(Rooms.timerUI.fillAmount, 0.92f, 0.94f);
        // The stage door at (0, 10) is locked until the key at (5, 0) is picked; opening it uses
        // the key, so the inventory is empty again.
        UseIn(0, 0, 10);
        Assert.Contains("IN_LockedDoor", AudioController.playing);
        Run("call UIDialogManager.ButtonCloseDialog");
        UseIn(0, 5, 0);
        UseIn(0, 0, 10);
        Assert.True(Active("UINextMiniGame"));
        Assert.Empty(Game.idInventoryCollected);
        float clock = Rooms.bestTimer;
        Run("wait 1");
        // The clock stops while the next-stage panel is up.
        Assert.Equal(clock, Rooms.bestTimer);
        Run("call GameManager.NextStageMiniGames", "wait 1.1");
        Assert.Equal(1, Rooms.currentStage);
        // NextStageMiniGames hides stage 0 and places the player at the new stage's (0, -10).
        Assert.False(Find("MiniGames").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(In(1, 0, -10), PlayerScript.playerTransform.position);
        Assert.False(Active("UINextMiniGame"));
    }

    [Fact]
    public void TheRoomClocksStopUnderADialog()
    {
        PlayerPrefs.SetInt("CHP1Done", 1);
        // Entering room 1 from the menu opens a dialog; while it is open the clock, the fill and
        // the KUNTI delay do not move.
        Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonEpisodeEscapeRoom", "call UIMenuManager.ButtonPlayMiniGames", "wait 3");
        Assert.True(Active("UIDialog"));
        Assert.Equal(0f, Rooms.bestTimer);
        Assert.Equal(1f, Rooms.timerUI.fillAmount);
        Assert.Equal(Scene.StageTimer, KuntiScript.Instance.timerDelaySpawn);
        Run("call UIDialogManager.ButtonCloseDialog", "wait 3");
        // After closing it, three seconds take 3 from the delay, within 0.1.
        Assert.InRange(KuntiScript.Instance.timerDelaySpawn, Scene.StageTimer - 3.1f, Scene.StageTimer - 2.9f);
        Run("key Escape");
        // Settings stops the clock too; leaving them lets it run again.
        float clock = Rooms.bestTimer;
        Run("wait 2");
        Assert.Equal(GAME_SCENE.SETTINGS, GameController.CurSCene);
        Assert.Equal(clock, Rooms.bestTimer);
        Run("call UIMenuManager.ButtonExitSettingPressed", "wait 1");
        Assert.Equal(GAME_SCENE.MINIGAMES, GameController.CurSCene);
        Assert.True(Rooms.bestTimer > clock);
    }

    [Fact]
    public void TheKuntiComesWhenTheStageTimeIsUpAndKillsOnTouch()
    {
        PlayRoom(1);
        // 97.416 seconds formats as 01:37:416 on the game-over panel.
        PlayerPrefs.SetFloat("BestTimer1", 97.416f);
        var kunti = KuntiScript.Instance;
        // 0.2 before the stage time the KUNTI is still hidden; 0.1 after it is chasing, visible
        // and within 13 units.
        Run(FormattableString.Invariant($"wait {Scene.StageTimer - 0.2f}"));
        Assert.False(kunti.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled);
        Run("wait 0.3");
        Assert.Equal(KuntiState.CHASE, kunti.myKuntiState);
        Assert.True(kunti.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled);
        Assert.True(Vector3.Distance(kunti.transform.position, PlayerScript.playerTransform.position) < 13f);
        // Its touch takes health to 0 and sets DeadbyKuntiTimeOut; PlayerDead then shows the
        // room's game-over panel and sends a design event for room 1 with value 1.
        Run("wait 3");
        Assert.Equal(0, Game.player.health);
        Assert.Contains("AM_Jumpscare_Kunti", AudioController.playing);
        Assert.Equal(1, PlayerPrefs.GetInt("DeadbyKuntiTimeOut"));
        Run("call PlayerScript.PlayerDead");
        Assert.True(Active("UIGameOverMiniGames"));
        Assert.Equal("01:37:416", UIMenuManager.Instance.currentBestTimer.text);
        Assert.Contains(("DeadByRoom 1", (float?)1f), GameAnalytics.designEvents);
        Assert.Equal(1, PlayerPrefs.GetInt("DeadCountTotal"));
    }

    [Fact]
    public void OddStagesSendTheKuntiToTheirSpawnPoint()
    {
        PlayRoom(1);
        GoToStage(1);
        Run(FormattableString.Invariant($"wait {Scene.StageTimer}"));
        // On stage 1 the KUNTI appears at the stage's x -10; only x is checked, to 0 decimals.
        Assert.Equal(In(1, -10, 10).x, KuntiScript.Instance.transform.position.x, 0);
    }

    [Fact]
    public void StageDoorsTrapsAndCupboards()
    {
        PlayRoom(1);
        GoToStage(2);
        // Stage 2's cupboard at (-8, 0) gives item 1; stage 3's gives item 0, appended after it,
        // and stage 3's door then opens.
        UseIn(2, -8, 0);
        Assert.Equal(new[] { 1 }, Game.idInventoryCollected);
        GoToStage(3);
        UseIn(3, -8, 0);
        Assert.Equal(new[] { 1, 0 }, Game.idInventoryCollected);
        UseIn(3, 0, 10);
        Assert.True(Active("UINextMiniGame"));
        GoToStage(4);
        // The trap at stage 4's (8, 10) kills the player and sets DeadbyTraps.
        UseIn(4, 8, 10);
        Assert.Equal(0, Game.player.health);
        Assert.Equal(1, PlayerPrefs.GetInt("DeadbyTraps"));
    }

    [Fact]
    public void CandleDoorsOpenWithTheirCandles()
    {
        PlayRoom(2);
        GoToStage(18);
        // Stage 18's Next door is hidden until three candles are lit, counted in totalCandle.
        Assert.False(InStage(18, "Next").activeSelf);
        LightCandles(18, 3);
        Assert.Equal(3, Rooms.totalCandle);
        Assert.True(InStage(18, "Next").activeSelf);
        GoToStage(22);
        WalkTo(In(22, 0, 10));
        // Stage 22's CandleDoor stops the player between z 6 and 7.5 until its candles are lit;
        // then it hides and the door at (0, 10) clears the stage.
        Assert.InRange(PlayerScript.playerTransform.position.z, In(22, 0, 6).z, In(22, 0, 7.5f).z);
        LightCandles(22, 3);
        Assert.False(InStage(22, "CandleDoor").activeSelf);
        UseIn(22, 0, 10);
        Assert.True(Active("UINextMiniGame"));
    }

    [Fact]
    public void StageThirtyNineWakesItsEnemyWithFiveCandlesAndStageFortySevenWithItsKey()
    {
        PlayRoom(4);
        GoToStage(39);
        Assert.True(InStage(39, "CandleDoor").activeSelf);
        // In stage 39 five candles remove the CandleDoor and activate EnemyActive; the Pocong's
        // agent turns on about 2 seconds later.
        LightCandles(39, 5);
        Assert.False(InStage(39, "CandleDoor").activeSelf);
        Assert.True(InStage(39, "EnemyActive").activeSelf);
        Assert.False(InStage(39, "Pocong").GetComponent<NavMeshAgent>().enabled);
        Run("wait 2.1");
        Assert.True(InStage(39, "Pocong").GetComponent<NavMeshAgent>().enabled);
        // Home leaves room 4 so room 5 can start without the start-up wait.
        Run("call UIMenuManager.ButtonSettingPressed", "call UIMenuManager.ButtonHomePressed", "call UIMenuManager.ButtonExitGamePressed", "wait 1.1");
        PlayRoom(5, fromStartUp: false);
        GoToStage(47);
        Assert.False(InStage(47, "Kunti").activeSelf);
        // Using the prop at (5, 0) in stage 47 activates its Kunti.
        UseIn(47, 5, 0);
        Assert.True(InStage(47, "Kunti").activeSelf);
    }

    [Fact]
    public void StageFortyNineOpensWhenTheTimeIsUpAndEndsTheLastRoom()
    {
        PlayRoom(5);
        GoToStage(49);
        Assert.False(InStage(49, "Next").activeSelf);
        WalkTo(In(49, 0, 9.5f));
        var door = InStage(49, "Next");
        // Stage 49's door opens only when the timer runs out; the loop advances 0.02 at a time, up
        // to 2000 steps or 40 seconds, until the door shows with the fill near 0.
        for (int i = 0; i < 2000 && !door.activeSelf; i++) Run("wait 0.02");
        Assert.InRange(Rooms.timerUI.fillAmount, 0f, 0.001f);
        Run("wait 0.02", "call PlayerScript.ButtonAction");
        Assert.True(Active("UIEndingEscapeRoom"));
        Assert.Contains("ReachEndingEscapeRoom5Count", GameAnalytics.designEvents.Select(e => e.name));
    }

    [Fact]
    public void RoomEnemiesPatrolChaseAndWatch()
    {
        PlayRoom(1);
        GoToStage(5);
        var patrol = InStage(5, "Pocong");
        Run("wait 3");
        // Within 3 seconds the patrol has set its agent destination to the stage's (10, -8).
        Assert.Equal(In(5, 10, -8), patrol.GetComponent<NavMeshAgent>().destination);
        GoToStage(6);
        var chaser = InStage(6, "Kunti");
        Assert.False(chaser.GetComponent<NavMeshAgent>().enabled);
        // Using the stage 6 prop at (5, 0) starts the Kunti's agent and the running music, and it
        // kills the player within 4 seconds.
        UseIn(6, 5, 0);
        Assert.True(chaser.GetComponent<NavMeshAgent>().enabled);
        Assert.Equal("AM_HighTensRun", AudioController.music);
        Run("wait 4");
        Assert.Equal(0, Game.player.health);
    }

    [Fact]
    public void ActivatorsWakeTheirEnemyAfterTheDelay()
    {
        PlayRoom(1);
        GoToStage(7);
        var sleeper = InStage(7, "Pocong");
        WalkTo(In(7, 0, -5));
        // The tap heads for the activator, but restart a second later returns the player to the
        // stage start, and the Pocong is still asleep 3 seconds on.
        Run(FormattableString.Invariant($"tap {In(7, 0, -2).x} {In(7, 0, -2).z}"), "wait 1", "call GameManager.ButtonRestart", "wait 3");
        Assert.False(sleeper.GetComponent<NavMeshAgent>().enabled);
        WalkTo(In(7, 0, -2));
        Assert.False(sleeper.GetComponent<NavMeshAgent>().enabled);
        Assert.DoesNotContain("AM_Jumpscare", AudioController.playing);
        // Standing at (0, -2) alone does not wake it; reaching (5, 4) plays the jumpscare, turns
        // the Statue to face the player within 1 degree and wakes the Pocong.
        WalkTo(In(7, 5, 4));
        Assert.Contains("AM_Jumpscare", AudioController.playing);
        Assert.True(Vector3.Angle(InStage(7, "Statue").transform.forward, PlayerScript.playerTransform.position - InStage(7, "Statue").transform.position) < 1f);
        Assert.True(sleeper.GetComponent<NavMeshAgent>().enabled);
        Assert.True(sleeper.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void FinishingARoomKeepsTheBestTimeAndUnlocksTheNext()
    {
        PlayRoom(1);
        GoToStage(9);
        UseIn(9, 5, 0);
        // Stage 9's door needs only a 0.1 wait: it shows the ending dialog, and closing it shows
        // the ending panel with the run stored as BestTimer1.
        UseIn(9, 0, 10, 0.1f);
        Assert.Equal("ID033-CH001-STG005-N000-T000-Escaperoom-Ending", UIDialogManager.Instances.teksDialog.text);
        Run("call UIDialogManager.ButtonCloseDialog");
        Assert.True(Active("UIEndingEscapeRoom"));
        float run = Rooms.bestTimer;
        Assert.Equal(run, PlayerPrefs.GetFloat("BestTimer1"));
        Assert.Equal(UIMenuManager.Instance.FormatTime(run), UIMenuManager.Instance.bestTimeEnding.text);
        // Leaving the ending returns to the room menu with room 2 unlocked and the stage reset to
        // 0.
        Run("call UIMenuManager.ButtonEndingEscapeRoom", "wait 1.1");
        Assert.Equal(GAME_SCENE.ESCAPEROOM_SCENE, GameController.CurSCene);
        Assert.False(Active("LockRoom2"));
        Assert.Equal(0, Rooms.currentStage);
        Assert.Contains(("ReachEndingEscapeRoom1Count", (float?)1f), GameAnalytics.designEvents);
    }

    [Fact]
    public void TheBestTimeIsOnlyReplacedByAFasterRun()
    {
        PlayRoom(1);
        // EndingEscapeRoom is called directly at stage 9 to test the comparison alone: 55 does not
        // replace 50, 42.4 does and shows as 00:42:400, and 42.45 does not replace 42.4.
        Rooms.currentStage = 9;
        PlayerPrefs.SetFloat("BestTimer1", 50f);
        Rooms.bestTimer = 55f;
        UIMenuManager.Instance.EndingEscapeRoom();
        Assert.Equal(50f, PlayerPrefs.GetFloat("BestTimer1"));
        Rooms.bestTimer = 42.4f;
        UIMenuManager.Instance.EndingEscapeRoom();
        Assert.Equal(42.4f, PlayerPrefs.GetFloat("BestTimer1"));
        Assert.Equal("00:42:400", UIMenuManager.Instance.bestTimeEnding.text);
        Rooms.bestTimer = 42.45f;
        UIMenuManager.Instance.EndingEscapeRoom();
        Assert.Equal(42.4f, PlayerPrefs.GetFloat("BestTimer1"));
    }
}

static class StageExtensions
{
    /// <summary>
    /// Looks only at direct children and returns the first with the exact name, or null if none has
    /// it.
    /// </summary>
    public static GameObject ChildNamed(this GameObject parent, string name)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
            if (parent.transform.GetChild(i).gameObject.name == name) return parent.transform.GetChild(i).gameObject;
        return null;
    }
}
