/*
 * Tests the player's flash attack, the attacks by the enemies and the damage the player takes, in
 * a house level and at the story start. Most tests set up with Travel, WalkTo or
 * BackInLevelTwoWithTheFlash, then step the clock with "wait" and read health, enemy states,
 * animator flags, the UI and the audio that is playing. Run returns text, so a test can also check
 * whether a button press was accepted.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
    static GameManager Game => GameManager.Instance;
    /// <summary>
    /// Looked up by name on every use.
    /// </summary>
    static EnemyScript Kunti => Engine.Find("KUNTI").GetComponent<EnemyScript>();

    /// <summary>
    /// Angle in degrees, from 0 to 180, between where the player faces and the level direction to
    /// the target, with height ignored; 0 means the player faces the target straight on.
    /// </summary>
    static float Facing(GameObject target) =>
        Vector3.Angle(PlayerScript.playerTransform.forward, new Vector3(target.transform.position.x - PlayerScript.playerTransform.position.x, 0, target.transform.position.z - PlayerScript.playerTransform.position.z));

    /// <summary>
    /// The attack button shows from level 5 on, and level 5 lets the player out once the pocong is
    /// dead: back in the house with the flash.
    /// </summary>
    void BackInLevelTwoWithTheFlash()
    {
        KillThePocong();
        Run("call UIDialogManager.ButtonCloseDialog");
        // Three Back uses at 2.2 s each bring the player from level 4 down to 2, and the battery
        // is then filled so that a flash can be paid for.
        for (int level = 4; level >= 2; level--) Use("Back", 2.2f);
        Assert.Equal(2, Game.currentLevel);
        Game.valueBattery = 1;
    }

    [Fact]
    public void FlashHitsTheNearestEnemyCostsBatteryAndCoolsDown()
    {
        BackInLevelTwoWithTheFlash();
        WalkTo(Scene.LevelPositions[2] + new Vector3(10, 0, 10));
        WalkTo(Scene.LevelPositions[2] + new Vector3(10, 0, 24));
        Run("call PlayerScript.ButtonAttack");
        // One flash costs 0.01 of the battery: 1 becomes 0.99, compared to 4 decimal places.
        Assert.Equal(0.99f, Game.valueBattery, 4);
        Assert.True(UIscript.instance.iconFillInteraction.activeSelf);
        Assert.False(UIscript.instance.buttonAttack.GetComponent<Button>().interactable);
        Assert.True(Facing(Kunti.gameObject) < 1f);
        Assert.Equal(("AttackCount", (float?)AnalyticsManager.AttackCount), GameAnalytics.designEvents.Last());
        // During the cooldown a second press is refused with text; an accepted press returns empty
        // text, as the last line checks.
        Assert.Contains("not pressed", Run("call PlayerScript.ButtonAttack"));
        Run("wait 0.32");
        // The hit lands about 0.32 s after the press and takes the kunti from 3 to 2.
        Assert.Equal(2, Kunti.myEnemy.health);
        Assert.True(Game.isOnAction);
        Run("call PlayerScript.SetLastPosHitPoint", "wait 2.5");
        Assert.False(Game.isOnAction);
        // At 2.82 s after the press the cooldown fill stands near half, and by 5.42 s the button
        // works again.
        Assert.InRange(UIscript.instance.fillAttackButton.fillAmount, 0.4f, 0.6f);
        Run("wait 2.6");
        Assert.True(UIscript.instance.buttonAttack.GetComponent<Button>().interactable);
        Assert.False(UIscript.instance.iconFillInteraction.activeSelf);
        Assert.Equal("", Run("call PlayerScript.ButtonAttack"));
    }

    [Fact]
    public void FlashSkipsAnEnemyBehindAWall()
    {
        BackInLevelTwoWithTheFlash();
        WalkTo(Scene.LevelPositions[2] + new Vector3(0, 0, 15));
        Run("call PlayerScript.ButtonAttack", "wait 0.4");
        // The kunti keeps its full 3 while the player turns to within 15 degrees of TUYUL instead.
        Assert.Equal(3, Kunti.myEnemy.health);
        Assert.True(Facing(Engine.Find("TUYUL")) < 15f);
        Assert.Equal("KUNTI", Kunti.name);
    }

    [Fact]
    public void KuntiChasesAndHitsEveryFourSecondsThenReturns()
    {
        Travel(2);
        // Health 9 leaves room for the several hits this test waits for.
        Game.player.health = 9;
        WalkTo(Scene.LevelPositions[2] + new Vector3(2, 0, 21.5f));
        Assert.Equal(EnemyState.Chase, Kunti.myEnemyState);
        int health = Game.player.health;
        // Polls in steps of 0.02 s for at most 5 s until the first hit.
        for (int i = 0; i < 250 && Game.player.health == health; i++) Run("wait 0.02");
        Assert.Equal(health - 1, Game.player.health);
        Assert.Equal(health - 1, UIMenuManager.Instance.DamageAnim.GetInteger("healthPlayer"));
        // The next hit must not come by 3.9 s and must come by 4.1 s, that is four seconds after
        // the first.
        Run("wait 3.9");
        Assert.Equal(health - 1, Game.player.health);
        Run("wait 0.2");
        Assert.Equal(health - 2, Game.player.health);
        Run("wait 1.1");
        // Taps at two points, 9 and then -4 along z from the level's position, lead the player
        // away until the kunti turns back; 10 s later it is within 1.1 of its post 24 units into
        // the level.
        foreach (float z in new[] { 9f, -4f })
            Run(FormattableString.Invariant($"tap {Scene.LevelPositions[2].x + 2} {Scene.LevelPositions[2].z + z}"), "wait 0.1",
                FormattableString.Invariant($"tap {Scene.LevelPositions[2].x + 2} {Scene.LevelPositions[2].z + z}"), "wait 2");
        Assert.Equal(EnemyState.Back, Kunti.myEnemyState);
        Run("wait 10");
        Assert.True(Vector3.Distance(Kunti.transform.position, Scene.LevelPositions[2] + new Vector3(0, 0, 24)) < 1.1f);
    }

    [Fact]
    public void TuyulPatrolsItsWayPoints()
    {
        Travel(2);
        var tuyul = Engine.Find("TUYUL");
        // The four children of WayPoints; after 8 s the tuyul's destination must be one of them
        // and it must have left its start.
        var points = Enumerable.Range(0, 4).Select(i => Engine.Find("WayPoints").transform.GetChild(i).position).ToList();
        Run("wait 8");
        Assert.Contains(tuyul.GetComponent<NavMeshAgent>().destination, points);
        Assert.NotEqual(Scene.LevelPositions[2] + new Vector3(-15, 0, 25), tuyul.transform.position);
        Assert.Equal(EnemyState.Back, tuyul.GetComponent<EnemyScript>().myEnemyState);
    }

    [Fact]
    public void HeartAndBreathFollowTheHealthLeft()
    {
        StartStory();
        // At two health the breath and middle heart sounds play, at one the heart moves to high,
        // and at zero both stop; the 1.1 s waits let each hit finish.
        PlayerScript.Instance.TakeDamage(1);
        Assert.Contains("MC_Breath", AudioController.playing);
        Assert.Contains("MC_HeartMid", AudioController.playing);
        Run("wait 1.1");
        PlayerScript.Instance.TakeDamage(1);
        Assert.Contains("MC_HeartHigh", AudioController.playing);
        Assert.DoesNotContain("MC_HeartMid", AudioController.playing);
        Run("wait 1.1");
        PlayerScript.Instance.TakeDamage(1);
        Assert.DoesNotContain("MC_HeartHigh", AudioController.playing);
        Assert.DoesNotContain("MC_Breath", AudioController.playing);
    }

    [Fact]
    public void DeathTurnsThePlayerOffAndTheDeathEventShowsGameOver()
    {
        StartStory();
        // A hit sets isDamage and turns the nav agent off, and both are back to normal 1.1 s
        // later.
        PlayerScript.Instance.TakeDamage(1);
        Assert.True(PlayerScript.playerTransform.GetComponent<Animator>().GetBool("isDamage"));
        Assert.False(PlayerScript.playerTransform.GetComponent<NavMeshAgent>().enabled);
        Run("wait 1.1");
        Assert.False(PlayerScript.playerTransform.GetComponent<Animator>().GetBool("isDamage"));
        Assert.True(PlayerScript.playerTransform.GetComponent<NavMeshAgent>().enabled);
        PlayerScript.Instance.TakeDamage(2);
        Run("wait 1.1");
        Assert.False(PlayerScript.Instance.LightHp.activeSelf);
        Assert.False(PlayerScript.playerTransform.GetComponent<NavMeshAgent>().enabled);
        Assert.False(PlayerScript.playerTransform.GetComponent<BoxCollider>().enabled);
        Assert.True(PlayerScript.playerTransform.GetComponent<Animator>().GetBool("isDead"));
        Run("call PlayerScript.PlayerDead");
        Assert.True(Active("UIGameOver"));
        Assert.Equal(1, PlayerPrefs.GetInt("DeadCountStoryMode"));
    }

    [Fact]
    public void AnEmptyBatteryHurtsEveryFiveSeconds()
    {
        StartStory();
        // This small charge is gone by 4.9 s with the light off; after that, the first hurt comes
        // between 4.9 and 5.1 s and the next one 5 s after it.
        Game.valueBattery = 0.004f;
        Run("wait 4.9");
        Assert.False(PlayerScript.Instance.LightHp.activeSelf);
        Assert.Equal(3, Game.player.health);
        Run("wait 0.2");
        Assert.Equal(2, Game.player.health);
        Run("wait 5");
        Assert.Equal(1, Game.player.health);
    }
}
