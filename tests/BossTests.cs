/*
 * Plays the story's boss stage, in which lit candles bring a pocong that the player wears down
 * with the flash. The tests check the chase and jump scare that begin at six candles, how much
 * damage each flash does, the pocong putting out a candle, and its death with the doors that
 * follow. They then follow the way back through levels 4 to 0: a second chase, a death on level 0
 * that ends the episode, and the episode screen with its saved flag.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    [Fact]
    public void ThePocongComesAtSixLightsAndDiesToTheFlash()
    {
        // Six lit candles start the chase and the jump scare, and the dialog follows about two
        // seconds later.
        LightTheCandles();
        Assert.Equal(6, EnemyManager.Instance.candles.Count);
        Assert.Equal(PocongState.Chase, Boss.myPocongState);
        Assert.True(Active("UIJumpScare"));
        Run("wait 2.1");
        Assert.Equal("ID026-CH001-STG005-N008-T000", UIDialogManager.Instances.teksDialog.text);
        // One flash leaves the boss at 15; five more bring it to zero or below, which kills it,
        // opens the way back and turns off the collider of the chair obstacle.
        FlashTheBoss(1);
        Assert.Equal(15, Boss.myEnemy.health);
        FlashTheBoss(5);
        Assert.True(Boss.myEnemy.health <= 0);
        Assert.True(EnemyManager.pocongDead);
        Assert.True(Boss.GetComponent<Animator>().GetBool("isDead"));
        Assert.True(Boss.closeDoor.activeSelf);
        Assert.False(Boss.nextDoor.activeSelf);
        Assert.True(Boss.autoTrigger.activeSelf);
        Assert.False(EnemyManager.Instance.obstacleKursi.GetComponent<BoxCollider>().enabled);
        Run("call PocongScript.DissapearWhenDie");
        Assert.Equal("ID027-CH001-STG005-N009-T000", UIDialogManager.Instances.teksDialog.text);
        Assert.False(Visible(Boss.gameObject));
    }

    [Fact]
    public void ThePocongSnuffsItsCandleAndFewerLightsHitSofter()
    {
        LightTheCandles();
        // With randomValue set to 1 the pocong goes for candles[1], and the check is that this
        // candle's first child is switched off.
        Boss.randomValue = 1;
        var target = EnemyManager.Instance.candles[1];
        Run("wait 2.1", "call UIDialogManager.ButtonCloseDialog");
        // Polls in half-second steps for at most 20 s until the pocong starts putting out a
        // candle.
        for (int i = 0; i < 40 && Boss.myPocongState != PocongState.TurningOff; i++) Run("wait 0.5");
        Run("wait 0.1");
        Assert.False(target.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(5, EnemyManager.Instance.candles.Count);
        Run("wait 3");
        Boss.randomValue = 0;
        FlashTheBoss(1);
        // With five candles lit, the same single flash leaves 16 where six candles left 15, one
        // point less.
        Assert.Equal(16, Boss.myEnemy.health);
    }

    [Fact]
    public void AfterThePocongTheHallChaseAndDeathOnLevelZeroEndTheEpisode()
    {
        KillThePocong();
        Assert.Equal("ID028-CH001-STG005-N010-T000", UIDialogManager.Instances.teksDialog.text);
        Run("call UIDialogManager.ButtonCloseDialog");
        // Each Back takes the player one level down, from 4 to 3 to 2.
        foreach (int level in new[] { 4, 3, 2 })
        {
            Use("Back", 3.2f);
            Assert.Equal(level, GameManager.Instance.currentLevel);
        }
        Assert.True(Engine.Find("PocongFigure").GetComponent<Animator>().enabled);
        Assert.Equal("AM_NormalTens", AudioController.music);
        // The Back from level 2 switches to the chase music and sends the kunti, which must come
        // within 15 units of the player in a second.
        Use("Back", 1.1f);
        Assert.Equal("AM_HighTensRun", AudioController.music);
        var kunti = EnemyManager.Instance.bossKunti;
        Assert.True(kunti.activeSelf);
        Assert.Equal(KuntiState.CHASE, kunti.GetComponent<KuntiScript>().myKuntiState);
        Assert.True(Active("UIJumpScare"));
        Run("wait 1");
        Assert.True(Vector3.Distance(kunti.transform.position, PlayerScript.playerTransform.position) < 15);
        GameManager.Instance.valueBattery = 1;
        Run("call PlayerScript.ButtonAttack", "wait 0.4");
        Assert.True(kunti.GetComponent<KuntiScript>().inAction);
        // These are called directly so that the hit on the kunti can be ended with its
        // disappearance.
        Run("call PlayerScript.SetLastPosHitPoint", "call KuntiScript.Dissapear");
        Assert.False(Visible(kunti));
        Assert.Equal(KuntiState.DISSAPEAR, kunti.GetComponent<KuntiScript>().myKuntiState);
        Run("wait 0.6");
        Use("Back", 1.5f);
        Assert.Equal(0, GameManager.Instance.currentLevel);
        Assert.Equal(new Vector3(0, 0, -25), PlayerScript.playerTransform.position);
        Assert.True(GameManager.Instance.triggerEndCam.activeSelf);
        // A death on level 0, with the end camera trigger active, brings the ending dialog instead
        // of game over.
        PlayerScript.Instance.TakeDamage(3);
        Run("call PlayerScript.PlayerDead");
        Assert.Equal("ID030-CH001-STG005-N000-T000-Ending-Episode-1", UIDialogManager.Instances.teksDialog.text);
        Assert.Contains(GameAnalytics.designEvents, e => e.name == "ReachEndingEpisode1");
        // Closing that dialog saves CHP1Done, goes to the episode scene and shows the intro to the
        // escape rooms, with five match spawners active.
        Run("call UIDialogManager.ButtonCloseDialog", "wait 2.1");
        Assert.Equal(1, PlayerPrefs.GetInt("CHP1Done"));
        Assert.Equal(GAME_SCENE.EPISODE_SCENE, GameController.CurSCene);
        Assert.Equal("ID031-CH001-STG005-N000-T000-EscapeRoom-IntroMenu", UIDialogManager.Instances.teksDialog.text);
        Assert.True(Active("Unlocked"));
        Run("wait 1");
        Assert.False(Boss.jumpScareAfterDead.activeSelf);
        Assert.Equal(5, Engine.Find("SpawnerMatches").ActiveChildCount());
    }
}
