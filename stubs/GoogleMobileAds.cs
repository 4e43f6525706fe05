// Stand-in for the AdMob SDK (GoogleMobileAds.Api): no network. An ad is loaded when requested
// and stays ready until shown; Show raises the SDK's events in order (opening, reward, closed).
// Only a test's own call sets MobileAds.noFill, so that requests fail and nothing is ready.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool noFill;
        static MobileAds() { UnityEngine.Engine.reset += () => noFill = false; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    /// <summary>What an interstitial and a rewarded video share: loading and the load events.</summary>
    public abstract class LoadableAd
    {
        bool loaded;
        public int showCount;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected void Load()
        {
            loaded = !MobileAds.noFill;
            if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() => loaded && !MobileAds.noFill;

        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            showCount++;
            // In this stub, Show raises opening and closed right away inside the call, while the
            // SDK raises them later, when the ad opens and when the user closes it.
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Showing();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Showing() { }
    }

    public class InterstitialAd : LoadableAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();
    }

    public class RewardBasedVideoAd : LoadableAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        static RewardBasedVideoAd() { UnityEngine.Engine.reset += () => Instance = new RewardBasedVideoAd(); }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        protected override void Showing()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // This stub always gives the reward type "reward" and amount 1, while the SDK gives
            // the reward set for the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
        }
    }

    public class BannerView
    {
        public bool shown;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) => shown = !MobileAds.noFill;
        public void Show() => shown = true;
        public void Hide() => shown = false;
    }
}
