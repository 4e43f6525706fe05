/*
 * Checks the game's ad flows end to end by driving it with scripted Run commands and reading the
 * ad networks' counters and no-fill flags. A story death reached through DieInStory is the common
 * start: from there a revive by rewarded video, a cancel, or a chain of networks that fail one
 * after another is played out. Further tests cover the battery refill offer, the retry in a room,
 * interstitials between rooms, banners showing only outside play, and the analytics counters that
 * are both sent as design events and saved in PlayerPrefs.
 */
using System.Linq;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// These read each Instance on every use, so a test always sees whatever object is current at
    /// that moment.
    /// </summary>
    static GameManager Game => GameManager.Instance;
    static AdMobController AdMob => AdMobController.Instance;
    static InMobiInitializer InMobi => InMobiInitializer.Instance;

    /// <summary>
    /// Three damage leaves a story player at zero health (the revive tests expect 3 back
    /// afterwards); after the 1.1 s wait, PlayerDead is called directly and the game-over panel
    /// must then be up.
    /// </summary>
    void DieInStory()
    {
        StartStory();
        PlayerScript.Instance.TakeDamage(3);
        Run("wait 1.1", "call PlayerScript.PlayerDead");
        Assert.True(Active("UIGameOver"));
    }

    [Fact]
    public void ReviveByAdBringsThePlayerBack()
    {
        DieInStory();
        // Battery is put below full so that the refill to 1 which comes with the revive can be
        // seen.
        Game.valueBattery = 0.2f;
        Run("call UIMenuManager.ButtonRevivePressed", "wait 1.1");
        Assert.Equal(1, Advertisement.shown["rewardedVideo"]);
        Assert.Equal(3, Game.player.health);
        Assert.Equal(1f, Game.valueBattery);
        Assert.False(Active("UIGameOver"));
        Assert.True(PlayerScript.Instance.LightHp.activeSelf);
        Assert.False(PlayerScript.playerTransform.GetComponent<Animator>().GetBool("isDead"));
        Assert.False(UIMenuManager.deadInGameads);
        // One rewarded view is counted and saved; the fallback test below reaches 2 after three
        // tries, because the try that found no ad gave no reward.
        Assert.Equal(1, PlayerPrefs.GetInt("RewardedAdsCount"));
        // A tap on the ground and a 2 s wait check that the revived player can walk again.
        Run("tap 3 3", "wait 2");
        Assert.NotEqual(Vector3.zero, PlayerScript.playerTransform.position);
    }

    [Fact]
    public void RewardedAdsFallBackFromUnityToInMobiToAdMobToThePanel()
    {
        DieInStory();
        // With Unity Ads giving no fill, the revive falls to InMobi, which must have loaded a new
        // video afterwards for the next try.
        Advertisement.noFill = true;
        Run("call UIMenuManager.ButtonRevivePressed", "wait 1.1");
        Assert.Equal(1, InMobi.rewardedVideoAd.showCount);
        Assert.Equal(3, Game.player.health);
        Assert.True(InMobi.rewardedVideoAd.isReady());
        PlayerScript.Instance.TakeDamage(3);
        // Setting this flag makes InMobi fail too, so the second revive is served by AdMob.
        InMobiAds.Api.InterstitialAd.noFill = true;
        Run("wait 1.1", "call PlayerScript.PlayerDead", "call UIMenuManager.ButtonRevivePressed", "wait 1.1");
        Assert.Equal(1, AdMob.rewardBasedVideo.showCount);
        Assert.Equal(3, Game.player.health);
        Assert.True(AdMob.rewardBasedVideo.IsLoaded());
        PlayerScript.Instance.TakeDamage(3);
        // With all three networks failing, the panel saying no ad is ready shows and health stays
        // at 0; RequestAllAds then closes that panel.
        MobileAds.noFill = true;
        Run("wait 1.1", "call PlayerScript.PlayerDead", "call UIMenuManager.ButtonRevivePressed", "wait 1.1");
        Assert.True(Active("UIAdsNotReady"));
        Assert.Equal(0, Game.player.health);
        Assert.Equal(2, PlayerPrefs.GetInt("RewardedAdsCount"));
        Run("call AdsManagerCheck.RequestAllAds");
        Assert.False(Active("UIAdsNotReady"));
    }

    [Fact]
    public void BatteryAdRefillsAndCancellingClosesThePanel()
    {
        StartStory();
        // At zero battery the light is off within 0.1 s; the battery offer panel plays its alert
        // and, once accepted, refills to 1 and turns the light back on.
        Game.valueBattery = 0;
        Run("wait 0.1");
        Assert.False(PlayerScript.Instance.LightHp.activeSelf);
        Run("call UIMenuManager.UILowBattery");
        Assert.True(Active("UIBattery"));
        Assert.Contains("IN_Battery_Notif", AudioController.playing);
        Run("call UIMenuManager.ButtonAddBatteryPressed");
        Assert.Equal(1f, Game.valueBattery);
        Assert.True(PlayerScript.Instance.LightHp.activeSelf);
        Assert.False(Active("UIBattery"));
        Game.valueBattery = 0.1f;
        // Cancelling the offer closes the panel, leaves the battery as it was at 0.1, and keeps
        // the game in play.
        Run("call UIMenuManager.UILowBattery", "call UIMenuManager.ButtonCancelAddBatteryPressed");
        Assert.False(Active("UIBattery"));
        Assert.Equal(0.1f, Game.valueBattery);
        Assert.Equal(GAME_SCENE.INGAME, GameController.CurSCene);
    }

    [Fact]
    public void CancellingTheReviveRestartsToTheTitle()
    {
        DieInStory();
        // Refusing the revive goes back to the title, resets health to 3 and brings back the
        // normal music.
        Run("call UIMenuManager.ButtonCancelRevivePressed", "wait 1.1");
        Assert.Equal(GAME_SCENE.TITLE_SCENE, GameController.CurSCene);
        Assert.Equal(3, Game.player.health);
        Assert.False(Active("UIGameOver"));
        Assert.Equal("AM_NormalTens", AudioController.music);
    }

    [Fact]
    public void RoomRetryByAdRestartsTheStage()
    {
        PlayRoom(1);
        PlayerScript.Instance.TakeDamage(3);
        Run("wait 1.1", "call PlayerScript.PlayerDead");
        Assert.True(Active("UIGameOverMiniGames"));
        // In a room, death shows the mini-game panel instead, and the ad retry puts the player 10
        // units behind stage 0's position with the room timer running again.
        Run("call UIMenuManager.ButtonReviveMiniGames", "wait 2.2");
        Assert.False(Active("UIGameOverMiniGames"));
        Assert.Equal(3, Game.player.health);
        Assert.Equal(Scene.StagePosition(0) + new Vector3(0, 0, -10), PlayerScript.playerTransform.position);
        Assert.True(Active("UITimerMiniGames"));
    }

    [Fact]
    public void InterstitialsPlayBetweenRoomsAndBannersHideInPlay()
    {
        // The banner is up on the title and hidden in play; going on from room 1 to stage 3 shows
        // AdMob interstitials twice and a Unity video once, and clears the flag for the next one.
        Assert.True(AdMob.bannerView.shown);
        PlayRoom(1);
        Assert.False(AdMob.bannerView.shown);
        GoToStage(3);
        Assert.Equal(2, AdMob.interstitial.showCount);
        Assert.True(AdMob.interstitial.IsLoaded());
        Assert.Equal(1, Advertisement.shown["video"]);
        Assert.False(UIMenuManager.nextMiniGameAds);
        // Going through settings, home and exit puts the banner back; a story death hides it again
        // until the revive is refused.
        Run("call UIMenuManager.ButtonSettingPressed", "call UIMenuManager.ButtonHomePressed", "call UIMenuManager.ButtonExitGamePressed");
        Assert.True(AdMob.bannerView.shown);
        DieInStory();
        Assert.False(AdMob.bannerView.shown);
        Run("call UIMenuManager.ButtonCancelRevivePressed");
        Assert.True(AdMob.bannerView.shown);
    }

    [Fact]
    public void CountersAreSentAsDesignEventsAndSaved()
    {
        DieInStory();
        var names = GameAnalytics.designEvents.Select(e => e.name).ToList();
        // The first death sends exactly these three events in this order and saves each counter as
        // 1; a second death sends DeadCountTotal with the value 2.
        Assert.Equal(new[] { "StoryModePlayedCount", "DeadCountStoryMode", "DeadCountTotal" }, names);
        Assert.Equal(1, PlayerPrefs.GetInt("DeadCountStoryMode"));
        Assert.Equal(1, PlayerPrefs.GetInt("StoryModePlayedCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("DeadCountTotal"));
        Run("call UIMenuManager.ButtonRevivePressed", "wait 1.1");
        PlayerScript.Instance.TakeDamage(3);
        Run("wait 1.1", "call PlayerScript.PlayerDead");
        Assert.Equal(("DeadCountTotal", (float?)2f), GameAnalytics.designEvents.Last());
        Assert.Equal(2, PlayerPrefs.GetInt("DeadCountTotal"));
    }
}
