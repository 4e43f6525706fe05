/*
 * Drives the game into a changed state, then checks what ButtonRestart and the Home button put
 * back. In story mode restart returns health, level, position, inventory, battery, audio, props,
 * enemies and the camera to their start. In an escape room it returns the player, the timer and
 * the enemies of the current stage. Home is checked for leaving both modes to the title.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class RestartTests : GameTest
{
    static GameManager Game => GameManager.Instance;
    static GameObject Named(string name) => Engine.Find(name);

    [Fact]
    public void RestartPutsTheStoryBackAtItsStart()
    {
        StartStory();
        var firstCamera = CameraManager.prevActiveCamera.transform;
        // The first camera's position is kept for comparison after the restart; trigger (2) wakes
        // the scare figure, which restart must switch off.
        Vector3 cameraStart = firstCamera.position;
        WalkTo("AmbientTrigger");
        WalkTo("AmbientTrigger (2)");
        Travel(2);
        Use("kurang", 2);
        WalkTo("TriggerAuto");
        Run("call UIDialogManager.ButtonCloseDialog");
        Game.valueBattery = 0.4f;
        var kunti = Named("KUNTI");
        // Walking near the KUNTI must move it off its start, 24 along z from level 2's position,
        // so the later check shows restart put it back.
        WalkTo(Scene.LevelPositions[2] + new Vector3(2, 0, 21.5f));
        Assert.NotEqual(Scene.LevelPositions[2] + new Vector3(0, 0, 24), kunti.transform.position);
        Run("call GameManager.ButtonRestart", "wait 1");

        Assert.Equal(3, Game.player.health);
        Assert.Equal(0, Game.currentLevel);
        Assert.Equal(Vector3.zero, PlayerScript.playerTransform.position);
        Assert.True(PlayerScript.Instance.LightHp.activeSelf);
        Assert.False(PlayerScript.playerTransform.GetComponent<Animator>().GetBool("isDead"));
        // Of the six levels, only level 0 is active after restart.
        Assert.Equal(new[] { true, false, false, false, false, false }, host.scene.levels.Select(l => l.activeSelf));
        Assert.Empty(Game.idInventoryCollected);
        Assert.False(Named("Slot0").activeSelf);
        Assert.Equal(1f, Game.valueBattery);
        Assert.Empty(AudioController.playing);

        Assert.True(Named("0").activeSelf);
        Assert.Equal(PROP_TYPE.DOORSCENELOCKED, Named("Next").GetComponent<PropClass>()._proptype);
        Assert.True(Named("Search (1)").GetComponent<BoxCollider>().enabled);
        Assert.Equal(0f, Named("kurang").transform.rotation.eulerAngles.y, 1);
        Assert.True(Named("kurang").GetComponent<BoxCollider>().enabled);
        Assert.True(Named("TriggerAuto").activeSelf);
        Assert.Equal(5, Named("SpawnerMatches").ActiveChildCount());
        Assert.Equal(Scene.LevelPositions[2] + new Vector3(0, 0, 24), kunti.transform.position);
        Assert.Equal(EnemyState.Idle, kunti.GetComponent<EnemyScript>().myEnemyState);
        Assert.True(Named("AmbientTrigger").GetComponent<BoxCollider>().enabled);
        Assert.False(Named("ScareFigure").GetComponent<Animator>().enabled);
        Assert.Equal(cameraStart, firstCamera.position);
        // After restart the enemy manager's candle list holds only the player object, and the boss
        // is back at 20 health.
        Assert.Equal(new[] { PlayerScript.playerTransform.gameObject }, EnemyManager.Instance.candles);
        Assert.Equal(20, PocongScript.instance.myEnemy.health);
        Assert.False(EnemyManager.Instance.bossKunti.activeSelf);
    }

    [Fact]
    public void RestartInARoomReturnsToTheStageSpawnWithItsTimerAndEnemies()
    {
        PlayRoom(1);
        GoToStage(5);
        var patrol = Engine.All.First(o => o.name == "Pocong" && o.activeInHierarchy);
        // The stage 5 Pocong patrols, so three seconds later it has left this start.
        Vector3 start = patrol.transform.position;
        WalkTo(Scene.StagePosition(5) + new Vector3(0, 0, -5));
        Run("wait 3");
        Assert.NotEqual(start, patrol.transform.position);
        float fill = MiniGamesManager.instance.timerUI.fillAmount;
        // Restart puts the player 10 back along z from the stage position, the patrol within 1 in
        // z of its start, and refills part of the timer.
        Run("call GameManager.ButtonRestart", "wait 1.1");
        Assert.Equal(Scene.StagePosition(5) + new Vector3(0, 0, -10), PlayerScript.playerTransform.position);
        Assert.InRange(patrol.transform.position.z, start.z - 1, start.z + 1);
        Assert.True(MiniGamesManager.instance.timerUI.fillAmount > fill);
        Assert.True(Active("UITimerMiniGames"));
        Assert.True(KuntiScript.Instance.gameObject.activeSelf);
        // The KUNTI spawn delay starts again from the full stage time, at most 0.2 below it.
        Assert.InRange(KuntiScript.Instance.timerDelaySpawn, Scene.StageTimer - 0.2f, Scene.StageTimer);
    }

    [Fact]
    public void HomeLeavesStoryOrARoomForTheTitle()
    {
        StartStory();
        // Home from settings only opens the exit popup with time still paused; cancelling returns
        // to settings.
        Run("call UIMenuManager.ButtonSettingPressed", "call UIMenuManager.ButtonHomePressed");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("UIExit"));
        Run("call UIMenuManager.ButtonCancelExitGamePressed");
        Assert.Equal(GAME_SCENE.SETTINGS, GameController.CurSCene);
        Run("call UIMenuManager.ButtonHomePressed", "call UIMenuManager.ButtonExitGamePressed");
        Assert.Equal(GAME_SCENE.TITLE_SCENE, GameController.CurSCene);
        // Confirming leaves for the title with time resumed, the story hidden and the banner
        // shown; music is off at first and starts within 1.1 seconds.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.StoryGame.activeSelf);
        Assert.True(AdMobController.Instance.bannerView.shown);
        Assert.Null(AudioController.music);
        Run("wait 1.1");
        Assert.Equal("AM_NormalTens", AudioController.music);

        PlayRoom(1, fromStartUp: false);
        GoToStage(1);
        // From a room, Home resets stage and best timer to 0, hides EscapeRoom and each of its
        // first 50 children.
        Run("call UIMenuManager.ButtonSettingPressed", "call UIMenuManager.ButtonHomePressed", "call UIMenuManager.ButtonExitGamePressed", "wait 1.1");
        Assert.Equal(GAME_SCENE.TITLE_SCENE, GameController.CurSCene);
        Assert.Equal(0, MiniGamesManager.instance.currentStage);
        Assert.Equal(0f, MiniGamesManager.instance.bestTimer);
        Assert.False(Game.EscapeRoom.activeSelf);
        Assert.All(Enumerable.Range(0, 50), i => Assert.False(Game.EscapeRoom.transform.GetChild(i).gameObject.activeSelf));
    }
}
