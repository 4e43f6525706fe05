/*
 * Builds the AdMob interstitial, rewarded video and bottom banner in Start, subscribes each of
 * their events to the matching handler on AdsManagerCheck.Instance, then starts loading all three.
 * Awake publishes this component as Instance so that other scripts can request new ads or hide and
 * show the banner.
 */
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Owns the AdMob interstitial, rewarded video and banner, and hands their events to
/// AdsManagerCheck.
/// </summary>
public class AdMobController : MonoBehaviour
{
    public static AdMobController Instance;
    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;
    public BannerView bannerView;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // This read happens in Start, so AdsManagerCheck.Instance must already be set by then;
        // every handler below is bound to that object.
        AdsManagerCheck ads = AdsManagerCheck.Instance;
        interstitial = new InterstitialAd("interstitial");
        interstitial.OnAdLoaded += ads.HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += ads.HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += ads.HandleOnAdOpened;
        interstitial.OnAdClosed += ads.HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += ads.HandleOnAdLeavingApplication;

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += ads.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += ads.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += ads.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += ads.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdClosed += ads.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdRewarded += ads.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdLeavingApplication += ads.HandleRewardBasedVideoLeftApplication;

        bannerView = new BannerView("banner", AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
        // Loads start only after every handler is attached, so their load results reach
        // AdsManagerCheck.
        IntertitialRequest();
        RequestRewardBasedVideo();
    }

    public void IntertitialRequest()
    {
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), "rewardedVideo");
    }

    /// <summary>
    /// Hide and Show only toggle the banner loaded in Start; neither one requests a new ad.
    /// </summary>
    public void BannerHide()
    {
        bannerView.Hide();
    }

    public void BannerShow()
    {
        bannerView.Show();
    }
}
