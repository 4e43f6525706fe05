/*
 * Checks the start-up sequence and menu navigation driven by Escape and the menu buttons, reading
 * GameController.CurSCene, panel activity, time scale and audio category volumes after each step.
 * Each test begins at start-up in its own Host.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartUpShowsHeadsetThenIntroThenTitle()
    {
        Assert.True(Active("UIHeadSet"));
        // The headset panel lasts about 2 seconds and the intro about 3 more, which is why other
        // tests wait 5.5 before pressing the title; player collision stays off until the title
        // shows.
        Run("wait 2.1");
        Assert.False(Active("UIHeadSet"));
        Assert.True(Active("UIIntro"));
        Assert.False(UIMenuManager.Instance.canCollidePlayer);
        Run("wait 3");
        Assert.False(Active("UIIntro"));
        Assert.True(Active("UITitle"));
        Assert.True(UIMenuManager.Instance.canCollidePlayer);
        Assert.Equal("AM_NormalTens", AudioController.music);
    }

    [Fact]
    public void EscapeStepsBackThroughTheMenusAndTheExitPopupQuits()
    {
        Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed");
        Assert.Equal(GAME_SCENE.EPISODE_SCENE, GameController.CurSCene);
        // Escape steps back one menu, episodes to title; at the title it opens the exit popup
        // instead.
        Run("key Escape");
        Assert.Equal(GAME_SCENE.TITLE_SCENE, GameController.CurSCene);
        Run("key Escape");
        Assert.True(Active("UIExit"));
        Run("call UIMenuManager.ButtonCancelExitGamePressed");
        Assert.Equal(GAME_SCENE.TITLE_SCENE, GameController.CurSCene);
        Assert.False(Active("UIExit"));
        Run("call UIMenuManager.ButtonFacebookPressed");
        // The social button opens exactly one URL and does not change the scene.
        Assert.Single(Application.openedURLs);
        Run("key Escape", "call UIMenuManager.ButtonExitGamePressed");
        Assert.True(Application.quit);
    }

    [Fact]
    public void EscapeRoomMenuEscapesToTheEpisodesAndChapterOneSwapsTheButton()
    {
        // CHP1Done set before the title swaps the escape room button to its Unlocked form, and
        // Escape from that menu returns to episodes.
        PlayerPrefs.SetInt("CHP1Done", 1);
        Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed");
        Assert.True(Active("Unlocked"));
        Assert.False(Active("Locked"));
        Run("call UIMenuManager.ButtonEpisodeEscapeRoom", "key Escape");
        Assert.Equal(GAME_SCENE.EPISODE_SCENE, GameController.CurSCene);
    }

    [Fact]
    public void SettingsPauseHalveTheMusicAndResume()
    {
        StartStory();
        Run("key Escape");
        Assert.Equal(GAME_SCENE.SETTINGS, GameController.CurSCene);
        // Opening settings in game pauses time and halves Music from 1 to 0.5.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"));
        Run("call UIMenuManager.ButtonMusicOnOff");
        Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(Color.grey.ToString(), Engine.Find("ButtonMusicOnOff").GetComponent<UnityEngine.UI.Image>().color.ToString());
        Run("call UIMenuManager.ButtonSfxSettingPressed");
        // The SFX button mutes all five of these categories together.
        foreach (var category in new[] { "SFX", "Ambient", "Ambient SFX", "SFX_Indoor", "SFX_Heart" })
            Assert.Equal(0f, AudioController.GetCategoryVolume(category));
        // Pressing both buttons again and Escape restores the volumes to 1, returns to INGAME and
        // resumes time.
        Run("call UIMenuManager.ButtonSfxSettingPressed", "call UIMenuManager.ButtonMusicOnOff", "key Escape");
        Assert.Equal(1f, AudioController.GetCategoryVolume("SFX"));
        Assert.Equal(GAME_SCENE.INGAME, GameController.CurSCene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioController.GetCategoryVolume("Music"));
    }
}
