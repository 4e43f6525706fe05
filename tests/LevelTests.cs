/*
 * Plays story mode through the shared Host and checks level changes, ambient triggers and
 * tutorials by reading game state after each typed command. Each test begins with StartStory, so
 * the title and first dialog are already past. Use and WalkTo then move the player and press the
 * action button. The wait passed to Use is chosen so each door's transition has finished, or
 * purposely has not, before the next assertion reads ShownLevel, the dialog or the audio.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static GameManager Game => GameManager.Instance;
    /// <summary>
    /// FindIndex returns the first level object whose activeSelf is true, or -1 if none is, so this
    /// reads the level from what is shown rather than from currentLevel.
    /// </summary>
    static int ShownLevel => Game.levels.ToList().FindIndex(l => l.activeSelf);

    [Fact]
    public void DoorsLeadThroughTheSixLevelsAndBack()
    {
        StartStory();
        // Before key "0" is picked up, the Next door does not change level; it opens a dialog and
        // plays the locked-gate sound.
        Use("Next");
        Assert.Equal("ID002-CH001-STG001-N001-T000", UIDialogManager.Instances.teksDialog.text);
        Assert.Contains("IN_GateLocked", AudioController.playing);
        Run("call UIDialogManager.ButtonCloseDialog");
        Use("0");
        // A 0.5 wait catches the loading tips still up and the inventory already empty; 0.6
        // seconds later, about 1.1 in, level 1 is shown with the player at its stored position.
        Use("Next", 0.5f);
        Assert.True(Active("UILoadingTips"));
        Assert.Empty(Game.idInventoryCollected);
        Run("wait 0.6");
        Assert.Equal(1, ShownLevel);
        Assert.Equal(Scene.LevelPositions[1], PlayerScript.playerTransform.position);
        Run("wait 6");
        Assert.False(Active("UILoadingTips"));
        Use("Back", 2.2f);
        Assert.Equal(0, ShownLevel);
        Assert.Equal("CameraZone Camera", CameraManager.prevActiveCamera.name);
        // Tapping far ahead at z 20 in level 0 must leave the player short of z 21.
        Run("tap 0 20", "wait 2");
        Assert.True(PlayerScript.playerTransform.position.z < 21);
        Use("Next", 7.2f);
        Assert.Equal(1, ShownLevel);
        Use("Next", 3.2f);
        Assert.Equal("AM_NormalTens", AudioController.music);
        Use("Next", 3.2f);
        Assert.Equal(3, ShownLevel);
        Use("Next");
        Assert.Equal("ID008-CH001-STG004-N001-T000", UIDialogManager.Instances.teksDialog.text);
        Run("call UIDialogManager.ButtonCloseDialog");
        WalkTo("Back");
        // The spot in front of Back in level 3 is kept: going back to level 2, searching, and
        // returning through Next must land the player within 0.01 of it.
        Vector3 door = PlayerScript.playerTransform.position;
        Run("call PlayerScript.ButtonAction", "wait 3.2");
        Use("Search (1)");
        Use("Search (2)");
        Use("Next", 3.2f);
        Assert.True(Vector3.Distance(door, PlayerScript.playerTransform.position) < 0.01f);
        Use("Next", 3.2f);
        // The searches gave items 0 and 1; after the next door only item 1 is left, shown as the
        // hammer sprite in Slot0, with Slot1 hidden.
        Assert.Equal(new[] { 1 }, Game.idInventoryCollected);
        Assert.Equal("hammer", Engine.Find("Slot0").transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.False(Engine.Find("Slot1").activeSelf);
        Use("Next", 3.2f);
        Assert.Equal(5, ShownLevel);
        Assert.True(UIscript.instance.buttonAttack.activeSelf);
        Assert.Equal("AM_MidTens", AudioController.music);
        Assert.True(Active("Tutorial4"));
        Run("call UIMenuManager.DisableTutorial");
        WalkTo("Back");
        // In level 5 the player reaches Back, but the action reports "not pressed" and the level
        // stays 5.
        Assert.True(PlayerScript.playerTransform.position.z > Scene.LevelPositions[5].z - 3);
        Assert.Contains("not pressed", Run("call PlayerScript.ButtonAction"));
        Assert.Equal(5, ShownLevel);
    }

    [Fact]
    public void AmbientTriggersFireOnceAndTheSfxTriggerRearms()
    {
        StartStory();
        WalkTo("AmbientTrigger");
        Assert.Contains("Ambient_SFX", AudioController.playing);
        var sfx = Engine.Find("AmbientTrigger").GetComponent<BoxCollider>();
        // The first trigger turns its own collider off after playing; the 60-second wait below
        // shows it comes back on, while trigger (5) stays off.
        Assert.False(sfx.enabled);
        WalkTo("AmbientTrigger (1)");
        Assert.Contains("AM_HighTens", AudioController.playing);
        // Trigger (1) plays its sound and clears the music.
        Assert.Null(AudioController.music);
        WalkTo("AmbientTrigger (2)");
        Assert.True(Engine.Find("ScareFigure").GetComponent<Animator>().enabled);
        Assert.Contains("AM_Jumpscare", AudioController.playing);
        WalkTo("AmbientTrigger (5)");
        Assert.Contains("AM_Bats", AudioController.playing);
        Assert.Equal(1, Game.particleBat.playCount);
        // The bat particles play once, placed within 5 units of the active camera.
        Assert.True(Vector3.Distance(CameraManager.prevActiveCamera.transform.position, Game.particleBat.transform.position) < 5f);
        Assert.False(Engine.Find("AmbientTrigger (5)").GetComponent<BoxCollider>().enabled);
        Run("wait 60");
        Assert.True(sfx.enabled);
        Assert.False(Engine.Find("AmbientTrigger (5)").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void TutorialsShowOnceAndStepOn()
    {
        StartStory();
        // StartTutorial 0 shows Tutorial1 and stores a PlayerPrefs flag; each DisableTutorial
        // steps to the next panel and, after Tutorial2, closes the parent. Because the flag is
        // set, starting it again shows nothing.
        Run("call UIMenuManager.StartTutorial 0");
        Assert.True(Active("Tutorial1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial1"));
        Run("call UIMenuManager.DisableTutorial");
        Assert.True(Active("Tutorial2"));
        Assert.False(Active("Tutorial1"));
        Run("call UIMenuManager.DisableTutorial");
        Assert.False(Active("UITutorialParent"));
        Run("call UIMenuManager.StartTutorial 0");
        Assert.False(Active("UITutorialParent"));
    }
}
