/*
 * Tests that drive the game through script steps passed to Run and then check static game state.
 * The steps seen here are "wait" for seconds, "call" a Type.Method with an optional argument, and
 * "tap" on a world x and z point. After the first test, each test starts from StartStory and then
 * checks one area: dialogs, tap movement, blocked input, idle timing or camera zones.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

public class StoryTests : GameTest
{
    /// <summary>
    /// Reads the live position on every access, so a check made after Run sees where the player has
    /// moved.
    /// </summary>
    static Vector3 PlayerAt => PlayerScript.playerTransform.position;

    [Fact]
    public void PlayStartsLevelZeroBehindTheLoadingTip()
    {
        Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonPlayPressed");
        Assert.True(Active("UILoadingTips"));
        // While the loading tip is up, every level object is still active. After a further 3.1 s,
        // only the first of exactly six is left active.
        Assert.All(host.scene.levels, level => Assert.True(level.activeSelf));
        Run("wait 3.1");
        Assert.False(Active("UILoadingTips"));
        Assert.Equal(new[] { true, false, false, false, false, false }, host.scene.levels.Select(l => l.activeSelf));
        Assert.Equal(GAME_SCENE.INGAME, GameController.CurSCene);
        Assert.Equal("AM_NightOutside", AudioController.music);
        Assert.Equal("ID001-CH001-STG001-N000-T001", UIDialogManager.Instances.teksDialog.text);
        Assert.Equal("TriggerFirstCam Camera", CameraManager.prevActiveCamera.name);
        Assert.True(CameraManager.prevActiveCamera.enabled);
        // Expects a count of 1 in both the analytics event and PlayerPrefs, so the test relies on
        // the store starting empty.
        Assert.Contains(("StoryModePlayedCount", (float?)1f), GameAnalytics.designEvents);
        Assert.Equal(1, PlayerPrefs.GetInt("StoryModePlayedCount"));
    }

    [Fact]
    public void ClosingADialogHidesItAndEndingDialogsHandOn()
    {
        StartStory();
        Assert.False(Active("UIDialog"));
        // Closing the escape-room ending opens its own panel. Closing the episode ending sets
        // CHP1Done and, about 2 s later, moves to EPISODE_SCENE.
        Run("call UIDialogManager.AssignDialog ID033-CH001-STG005-N000-T000-Escaperoom-Ending", "call UIDialogManager.ButtonCloseDialog");
        Assert.True(Active("UIEndingEscapeRoom"));
        Run("call UIDialogManager.AssignDialog ID030-CH001-STG005-N000-T000-Ending-Episode-1", "call UIDialogManager.ButtonCloseDialog", "wait 2.1");
        Assert.Equal(1, PlayerPrefs.GetInt("CHP1Done"));
        Assert.Equal(GAME_SCENE.EPISODE_SCENE, GameController.CurSCene);
    }

    [Fact]
    public void TapWalksADoubleTapRunsAndArrivalStops()
    {
        StartStory();
        var agent = PlayerScript.playerTransform.GetComponent<NavMeshAgent>();
        // A single tap sets the walk speed of 3.5. Two taps 0.1 s apart set the run speed of 7.5,
        // and each mode fires its own click particle once.
        Run("tap -6 -6", "wait 0.6");
        Assert.Equal(3.5f, agent.speed);
        Assert.Equal(1, GameManager.Instance.partikelClickWalk.playCount);
        Run("tap -6 -6", "wait 0.1", "tap -6 -6");
        Assert.Equal(7.5f, agent.speed);
        Assert.Equal(1, GameManager.Instance.partikelClickRun.playCount);
        Run("wait 3");
        Assert.Equal(0f, agent.speed);
        // Arrival is accepted within 0.5 units of the tapped point (-6, 0, -6), with the agent
        // speed back at 0.
        Assert.True(Vector3.Distance(PlayerAt, new Vector3(-6, 0, -6)) < 0.5f);
    }

    [Fact]
    public void TapsAreIgnoredUnderADialogAPanelASelectionOrDeath()
    {
        StartStory();
        // Each blocker is tested on its own and must leave the player at the origin.
        Run("call UIDialogManager.AssignDialog ID003", "tap -6 -6", "wait 1");
        Assert.Equal(Vector3.zero, PlayerAt);
        Run("call UIDialogManager.ButtonCloseDialog", "call UIMenuManager.StartTutorial 0", "tap -6 -6", "wait 1");
        Assert.Equal(Vector3.zero, PlayerAt);
        Run("call UIMenuManager.DisableTutorial", "call UIMenuManager.DisableTutorial");
        // Presses the mouse directly rather than tapping, while a UI object is selected.
        EventSystem.current.SetSelectedGameObject(Engine.Find("ButtonMusicOnOff"));
        Input.PressMouse(CameraManager.prevActiveCamera.WorldToScreenPoint(new Vector3(-6, 0, -6)));
        Run("wait 1");
        Assert.Equal(Vector3.zero, PlayerAt);
        GameManager.Instance.player.health = 0;
        Run("tap -6 -6", "wait 1");
        Assert.Equal(Vector3.zero, PlayerAt);
    }

    [Fact]
    public void IdleVariantPlaysAfterTenSecondsStill()
    {
        StartStory();
        Run("wait 5");
        // The idle timer counts seconds of standing still. The 4.5 to 5.5 range allows for frame
        // steps.
        Assert.InRange(PlayerScript.Instance.timeDelayIdle, 4.5f, 5.5f);
        Run("wait 5.1");
        Assert.True(PlayerScript.Instance.timeDelayIdle > 9.5f);
    }

    [Fact]
    public void CameraZonesSwitchCameraBeamAndListener()
    {
        StartStory();
        var first = CameraManager.prevActiveCamera;
        Run("tap 0 14", "wait 5");
        var look = CameraManager.prevActiveCamera;
        Assert.Equal("CameraZone Camera", look.name);
        Assert.False(first.enabled);
        Assert.False(PlayerScript.Instance.LightHp.GetComponent<VLB.VolumetricLightBeam>().enabled);
        // Inside the zone, the listener moves to the zone camera, and that camera aims at the
        // player's head within 1 degree.
        Assert.Equal(look.transform.position, GameObject.FindGameObjectWithTag("Listener").transform.position);
        Assert.True(Vector3.Angle(look.transform.forward, PlayerScript.headPlayer.position - look.transform.position) < 1f);
        Run("tap 0 2", "wait 8");
        Assert.Same(first, CameraManager.prevActiveCamera);
        Assert.True(PlayerScript.Instance.LightHp.GetComponent<VLB.VolumetricLightBeam>().enabled);
        // Back outside, the first camera follows at an offset of (0, 8, -9) from the player,
        // within 0.5 units.
        Assert.True(Vector3.Distance(first.transform.position, PlayerAt + new Vector3(0, 8, -9)) < 0.5f);
    }
}
