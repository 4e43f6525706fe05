/*
 * Creates two InMobi ads in Start, the first kept as the interstitial and the second as the
 * rewarded video. Both go through Listen to the same AdsManagerCheck.Instance handlers, and only
 * the second also reports completed rewards. Both are then requested. Awake publishes the
 * component as Instance so that later reload requests can reach it.
 */
using UnityEngine;
using InMobiAds.Api;

/// <summary>
/// Owns the InMobi interstitial and rewarded video, and hands their events to AdsManagerCheck.
/// </summary>
public class InMobiInitializer : MonoBehaviour
{
    public static InMobiInitializer Instance;
    public InterstitialAd interstitialAd, rewardedVideoAd;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        interstitialAd = Listen(new InterstitialAd(1));
        rewardedVideoAd = Listen(new InterstitialAd(2));
        rewardedVideoAd.OnAdRewardActionCompleted += AdsManagerCheck.Instance.HandleRewardActionCompleted;
        // Requests come after subscription, so their load results reach AdsManagerCheck.
        RequestInterstitial();
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// Attaches the nine shared handlers and returns the same ad, so that creation and subscription
    /// fit in one expression.
    /// </summary>
    InterstitialAd Listen(InterstitialAd ad)
    {
        AdsManagerCheck ads = AdsManagerCheck.Instance;
        ad.OnAdLoadSucceeded += ads.HandleOnAdLoadSucceeded;
        ad.OnAdLoadFailed += ads.HandleAdLoadFailed;
        ad.OnAdDisplayed += ads.HandleAdDisplayed;
        ad.OnAdDismissed += ads.HandleAdDismissed;
        ad.OnAdInteraction += ads.HandleAdInteraction;
        ad.OnUserLeftApplication += ads.HandleUserLeftApplication;
        ad.OnAdReceived += ads.HandleAdReceived;
        ad.OnAdWillDisplay += ads.HandleAdWillDisplay;
        ad.OnAdDisplayFailed += ads.HandleAdDisplayFailed;
        return ad;
    }

    public void RequestInterstitial()
    {
        interstitialAd.LoadAd();
    }

    public void RequestRewardBasedVideo()
    {
        rewardedVideoAd.LoadAd();
    }
}
