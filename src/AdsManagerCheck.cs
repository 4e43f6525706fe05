/*
 * Shows interstitial and rewarded video ads from Unity Ads, InMobi and Google Mobile Ads, keeps
 * each network's ads requested, and grants the in-game reward when a rewarded ad pays out. The
 * show methods try the networks in a fixed priority order and fall back to the next one that
 * reports itself ready. If no rewarded ad is ready, the UIAdsNotReady panel is shown, and
 * RequestAllAds hides it after requesting whatever is not loaded. Three handlers grant the reward:
 * the Unity Ads result callback, the AdMob reward event and the InMobi reward-completed event.
 * Each checks the UIMenuManager flags in the same order (in-game death, mini-game death, low
 * battery) and acts on the first one set. Close and dismiss handlers request a fresh ad so the
 * next show call finds one loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManagerCheck : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it is null until this component wakes, and a second instance in the
	/// scene would replace it.
	/// </summary>
	public static AdsManagerCheck Instance;
	/// <summary>
	/// Panel shown by ShowVideoRewarded when no network has a rewarded ad ready; RequestAllAds
	/// hides it again.
	/// </summary>
	public GameObject UIAdsNotReady;

	private void Awake ()
	{
		// Awake runs before any Start, so other scripts can use Instance from their own Start.
		Instance = this;
	}

	void Start ()
	{

	}

	/// <summary>
	/// Uses the AdMob interstitial only; if it is not loaded, the call does nothing and gives the
	/// player no feedback.
	/// </summary>
	public void ShowVideoAds ()
	{
		if (AdMobController.Instance.interstitial.IsLoaded ()) {
			AdMobController.Instance.interstitial.Show ();
		}
	}

	public void ShowVideoAdsLong ()
	{

		// Unity Ads "video" placement first, AdMob interstitial second; no result callback is
		// attached, so no reward follows these ads.
		if (Advertisement.IsReady ()) {
			Advertisement.Show ("video");
		} else if (AdMobController.Instance.interstitial.IsLoaded ()) {
			AdMobController.Instance.interstitial.Show ();
		}

	}

	public void ShowVideoRewarded ()
	{

		// Priority is Unity Ads, then InMobi, then AdMob. The counter rises when an ad is shown,
		// not when it completes, so a skipped ad still counts; for example a stored 4 becomes 5,
		// is sent and saved under "RewardedAdsCount".
		if (Advertisement.IsReady ()) {
			// Only this path passes a result callback; the other two networks report the reward
			// through their own event handlers below.
			var options = new ShowOptions { resultCallback = UnityAdCallbackhandler };
			Advertisement.Show ("rewardedVideo", options);
			AnalyticsManager.RewardedAdsCount++;
			AnalyticsManager.SendData ("RewardedAdsCount", AnalyticsManager.RewardedAdsCount);
			PlayerPrefs.SetInt ("RewardedAdsCount", AnalyticsManager.RewardedAdsCount);

		} else if (InMobiInitializer.Instance.rewardedVideoAd.isReady ()) {
			InMobiInitializer.Instance.rewardedVideoAd.Show ();
			// Sending data
			AnalyticsManager.RewardedAdsCount++;
			AnalyticsManager.SendData ("RewardedAdsCount", AnalyticsManager.RewardedAdsCount);
			PlayerPrefs.SetInt ("RewardedAdsCount", AnalyticsManager.RewardedAdsCount);

		} else if (AdMobController.Instance.rewardBasedVideo.IsLoaded ()) {
			AdMobController.Instance.rewardBasedVideo.Show ();
			// Sending data
			AnalyticsManager.RewardedAdsCount++;
			AnalyticsManager.SendData ("RewardedAdsCount", AnalyticsManager.RewardedAdsCount);
			PlayerPrefs.SetInt ("RewardedAdsCount", AnalyticsManager.RewardedAdsCount);
		} else {
			UIAdsNotReady.SetActive (true);
		}
	}

	/// <summary>
	/// Only ads that are not ready are requested, so loaded ones are not replaced; Unity Ads is not
	/// requested here.
	/// </summary>
	public void RequestAllAds ()
	{
		if (!InMobiInitializer.Instance.interstitialAd.isReady ()) {
			InMobiInitializer.Instance.RequestInterstitial ();
		}

		if (!InMobiInitializer.Instance.rewardedVideoAd.isReady ()) {
			InMobiInitializer.Instance.RequestRewardBasedVideo ();
		}

		if (!AdMobController.Instance.interstitial.IsLoaded ()) {
			AdMobController.Instance.IntertitialRequest ();
		}

		if (!AdMobController.Instance.rewardBasedVideo.IsLoaded ()) {
			AdMobController.Instance.RequestRewardBasedVideo ();
		}

		// Hiding the panel lets the player retry once the new requests have been sent.
		if (UIAdsNotReady.activeSelf) {
			UIAdsNotReady.SetActive (false);
		}
	}

	/// <summary>
	/// Receives the outcome of the "rewardedVideo" placement; only Finished grants anything,
	/// Skipped and Failed are just logged.
	/// </summary>
	void UnityAdCallbackhandler (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			// The else-if chain means only the first set flag is rewarded; the death flags are
			// cleared afterwards so a later ad does not revive again.
			if (UIMenuManager.deadInGameads == true) {
				GameManager.Instance.RevivePlayer ();
				// The restored health is pushed to the damage animator so its state matches the
				// revived player.
				UIMenuManager.Instance.DamageAnim.SetInteger ("healthPlayer", GameManager.Instance.player.health);
				UIMenuManager.Instance.DamageAnim.SetTrigger ("triggerPause");
				UIMenuManager.deadInGameads = false;
			} else if (UIMenuManager.deadMiniGameads == true) {
				GameManager.Instance.ButtonRestart ();
				// The player's NavMeshAgent is turned off, then MoveStage is called with the
				// current stage so the mini game restarts at the same stage.
				PlayerScript.playerTransform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
				MiniGamesManager.instance.MoveStage (MiniGamesManager.instance.currentStage, true);
				UIMenuManager.deadMiniGameads = false;
			} else if (UIMenuManager.lowBatteryads == true) {
				// The battery is refilled to 1, the player light is turned back on and hitPoint is
				// set to the player's current position before the battery panel is hidden.
				GameManager.Instance.valueBattery = 1;
				PlayerScript.Instance.LightHp.SetActive (true);
				GameManager.hitPoint = PlayerScript.playerTransform.position;
				UIMenuManager.Instance.UIBattery.SetActive (false);
				UIMenuManager.Instance.DamageAnim.SetInteger ("healthPlayer", GameManager.Instance.player.health);
				UIMenuManager.Instance.DamageAnim.SetTrigger ("triggerPause");
			}
			Debug.Log ("Ad Finished. Rewarding player...");
			break;
		case ShowResult.Skipped:
			Debug.Log ("Ad skipped. Son, I am dissapointed in you");
			break;
		case ShowResult.Failed:
			Debug.Log ("I swear this has never happened to me before");
			break;
        default:
                break;
        }
	}

	//--------AdMobListenerCallbacks--------//
	public void HandleOnAdLoaded (object sender, System.EventArgs args)
	{
		print ("HandleAdLoaded event received");

	}

	public void HandleOnAdFailedToLoad (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
	{
		print ("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleOnAdOpened (object sender, System.EventArgs args)
	{
		print ("HandleAdOpened event received");
	}

	/// <summary>
	/// Requesting the next interstitial on close keeps ShowVideoAds and ShowVideoAdsLong supplied.
	/// </summary>
	public void HandleOnAdClosed (object sender, System.EventArgs args)
	{
		print ("HandleAdClosed event received");
		AdMobController.Instance.IntertitialRequest ();
	}

	public void HandleOnAdLeavingApplication (object sender, System.EventArgs args)
	{
		print ("HandleAdLeavingApplication event received");
	}

	public void HandleRewardBasedVideoLoaded (object sender, System.EventArgs args)
	{								
		print ("HandleRewardBasedVideoLoaded event received");
	}

	public void HandleRewardBasedVideoFailedToLoad (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
	{
		print ("HandleRewardBasedVideoFailedToLoad event received with message: "
		+ args.Message);
	}

	public void HandleRewardBasedVideoOpened (object sender, System.EventArgs args)
	{
		print ("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted (object sender, System.EventArgs args)
	{
		print ("HandleRewardBasedVideoStarted event received");
	}

	public void HandleRewardBasedVideoClosed (object sender, System.EventArgs args)
	{
		print ("HandleRewardBasedVideoClosed event received");
		// A new rewarded video is requested as soon as the current one closes, so the AdMob
		// fallback in ShowVideoRewarded has an ad ready.
		AdMobController.Instance.RequestRewardBasedVideo ();

	}

	/// <summary>
	/// AdMob's reward event; the reward amount and type are only logged, and the game applies the
	/// same fixed reward as UnityAdCallbackhandler.
	/// </summary>
	public void HandleRewardBasedVideoRewarded (object sender, GoogleMobileAds.Api.Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		print ("HandleRewardBasedVideoRewarded event received for "
		+ amount.ToString () + " " + type);
		// The next rewarded video is requested before the reward is applied, so loading begins
		// even if a reward step throws.
		AdMobController.Instance.RequestRewardBasedVideo ();
		if (UIMenuManager.deadInGameads == true) {
			GameManager.Instance.RevivePlayer ();
			UIMenuManager.Instance.DamageAnim.SetInteger ("healthPlayer", GameManager.Instance.player.health);
			UIMenuManager.Instance.DamageAnim.SetTrigger ("triggerPause");
			UIMenuManager.deadInGameads = false;
		} else if (UIMenuManager.deadMiniGameads == true) {
			GameManager.Instance.ButtonRestart ();
			PlayerScript.playerTransform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			MiniGamesManager.instance.MoveStage (MiniGamesManager.instance.currentStage, true);
			UIMenuManager.deadMiniGameads = false;
		} else if (UIMenuManager.lowBatteryads == true) {
			GameManager.Instance.valueBattery = 1;
			PlayerScript.Instance.LightHp.SetActive (true);
			GameManager.hitPoint = PlayerScript.playerTransform.position;
			UIMenuManager.Instance.UIBattery.SetActive (false);
			UIMenuManager.Instance.DamageAnim.SetInteger ("healthPlayer", GameManager.Instance.player.health);
			UIMenuManager.Instance.DamageAnim.SetTrigger ("triggerPause");
		}
	}

	public void HandleRewardBasedVideoLeftApplication (object sender, System.EventArgs args)
	{
		print ("HandleRewardBasedVideoLeftApplication event received");
	}

	//--------InmobiListenerCallbacks--------//

	// Return when ad request succeeds.
	public void HandleOnAdLoadSucceeded (object sender, System.EventArgs args)
	{
		MonoBehaviour.print ("HandleOnAdLoadSucceded event received");
	}

	// Return when ad request fails to load or display.
	public void HandleAdLoadFailed (object sender, InMobiAds.Api.AdLoadFailedEventArgs args)
	{
		MonoBehaviour.print ("HandleAdLoadFailed event received with message: " + args.Error);
	}

	// Return when Ad get displayed.
	public void HandleAdDisplayed (object sender, System.EventArgs args)
	{
		MonoBehaviour.print ("HandleAdDisplayed event received");
	}

	// Return when Ad get dismissed.
	public void HandleAdDismissed (object sender, System.EventArgs args)
	{
		MonoBehaviour.print ("HandleAdDismissed event received");
		// Both InMobi ad types are requested whichever one was dismissed, since this handler does
		// not tell them apart.
		InMobiInitializer.Instance.RequestRewardBasedVideo ();
		InMobiInitializer.Instance.RequestInterstitial ();
	}

	// Return when there is user interaction with the Ad. 
	public void HandleAdInteraction (object sender, InMobiAds.Api.AdInteractionEventArgs args)
	{
		MonoBehaviour.print ("HandleAdDismissed event received " + args.Message);
	}

	// Return when user get redirected to some other application.
	public void HandleUserLeftApplication (object sender, System.EventArgs args)
	{
		MonoBehaviour.print ("HandleUserLeftApplication event received");
		// Leaving the app also triggers new requests for both InMobi ads, so they are ready when
		// the player returns.
		InMobiInitializer.Instance.RequestInterstitial ();
		InMobiInitializer.Instance.RequestRewardBasedVideo ();
	}

	// Return when Ad is successfully loaded.
	public void HandleAdReceived (object sender, System.EventArgs args)
	{
		MonoBehaviour.print ("HandleAdReceived event received");
	}

	// Return when Ad is about to displayed.
	public void HandleAdWillDisplay (object sender, System.EventArgs args)
	{
		MonoBehaviour.print (
			"HandleAdWillDisplay event received with message: ");
	}

	// Return when Ad fails to display.
	public void HandleAdDisplayFailed (object sender, System.EventArgs args)
	{
		MonoBehaviour.print ("HandleAdDisplayFailed event received");
	}

	/// <summary>
	/// InMobi's reward event; it requests the next rewarded video first, then applies the same
	/// flag-driven reward as the other two networks.
	/// </summary>
	public void HandleRewardActionCompleted (object sender, InMobiAds.Api.AdRewardActionCompletedEventArgs args)
	{
		InMobiInitializer.Instance.RequestRewardBasedVideo ();
		if (UIMenuManager.deadInGameads == true) {
			GameManager.Instance.RevivePlayer ();
			UIMenuManager.Instance.DamageAnim.SetInteger ("healthPlayer", GameManager.Instance.player.health);
			UIMenuManager.Instance.DamageAnim.SetTrigger ("triggerPause");
			UIMenuManager.deadInGameads = false;
		} else if (UIMenuManager.deadMiniGameads == true) {
			GameManager.Instance.ButtonRestart ();
			PlayerScript.playerTransform.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			MiniGamesManager.instance.MoveStage (MiniGamesManager.instance.currentStage, true);
			UIMenuManager.deadMiniGameads = false;
		} else if (UIMenuManager.lowBatteryads == true) {
			GameManager.Instance.valueBattery = 1;
			PlayerScript.Instance.LightHp.SetActive (true);
			GameManager.hitPoint = PlayerScript.playerTransform.position;
			UIMenuManager.Instance.UIBattery.SetActive (false);
			UIMenuManager.Instance.DamageAnim.SetInteger ("healthPlayer", GameManager.Instance.player.health);
			UIMenuManager.Instance.DamageAnim.SetTrigger ("triggerPause");
		}
		print ("HandleRewardActionCompleted event received for " + args.Rewards);
	}



}
