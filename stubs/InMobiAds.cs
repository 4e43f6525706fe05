// Stand-in for the InMobi SDK (InMobiAds.Api): no network. An ad is loaded when requested and
// stays ready until shown; Show raises the SDK's events in order (display, reward, dismissed).
// Only a test's own call sets InterstitialAd.noFill, so that requests fail and nothing is ready.
using System;

namespace InMobiAds.Api
{
    public class AdLoadFailedEventArgs : EventArgs
    {
        public string Error { get; set; }
    }

    public class AdInteractionEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRewardActionCompletedEventArgs : EventArgs
    {
        public string Rewards { get; set; }
    }

    public class InterstitialAd
    {
        public static bool noFill;
        static InterstitialAd() { UnityEngine.Engine.reset += () => noFill = false; }

        bool loaded;
        public int showCount;
        public event EventHandler<EventArgs> OnAdLoadSucceeded, OnAdDisplayed, OnAdDismissed, OnUserLeftApplication, OnAdReceived, OnAdWillDisplay, OnAdDisplayFailed;
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
        public event EventHandler<AdInteractionEventArgs> OnAdInteraction;
        public event EventHandler<AdRewardActionCompletedEventArgs> OnAdRewardActionCompleted;

        public InterstitialAd(long placementId) { }

        public void LoadAd()
        {
            loaded = !noFill;
            if (loaded) { OnAdReceived?.Invoke(this, EventArgs.Empty); OnAdLoadSucceeded?.Invoke(this, EventArgs.Empty); }
            else OnAdLoadFailed?.Invoke(this, new AdLoadFailedEventArgs { Error = "No fill" });
        }

        public bool isReady() => loaded && !noFill;

        public void Show()
        {
            if (!isReady()) { OnAdDisplayFailed?.Invoke(this, EventArgs.Empty); return; }
            loaded = false;
            showCount++;
            OnAdWillDisplay?.Invoke(this, EventArgs.Empty);
            OnAdDisplayed?.Invoke(this, EventArgs.Empty);
            OnAdRewardActionCompleted?.Invoke(this, new AdRewardActionCompletedEventArgs { Rewards = "reward" });
            OnAdDismissed?.Invoke(this, EventArgs.Empty);
        }
    }
}
