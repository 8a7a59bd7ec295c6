/*
 * Wraps IronSource rewarded video behind one persistent instance. Awake picks the app key, and
 * StartIronsource hooks the SDK events and then calls init. PlayIronsourceAd either runs the
 * caller's callback at once or keeps it until the ad closes or fails to show. Game time is frozen
 * while an ad plays and restored on close or failure. A persisted counter lets the first
 * adsToSuppress requests pass with no ad at all.
 */
using UnityEngine;
using System;
using bfg;

public class JALVIBEXAdManager :  MonoBehaviour {

  static string vunglePlacementID;
	
	private string                              ironsourceAppKey;
	private string ironsourceGoogleAppKey       = "IRONSOURCE_GOOGLE_APP_KEY";
	private string ironsourceAmazonAppKey       = "IRONSOURCE_AMAZON_APP_KEY";
	private string ironsourceIOSAppKey          = "IRONSOURCE_IOS_APP_KEY";

	private string vungleAndroidPlacementID     = "VUNGLE_ANDROID_PLACEMENT_ID";
	private string vungleIOSPlacementID         = "VUNGLE_IOS_PLACEMENT_ID";

	private bool adReady    = false;

	/// <summary>
	/// The first Awake claims this; a later copy removes its own component and returns. GetInstance
	/// returns null until some Awake has run.
	/// </summary>
	private static JALVIBEXAdManager                 instance;

	private bool canInitialize = true;

	/// <summary>
	/// Number of PlayIronsourceAd calls that skip the ad and call back at once, counted across
	/// sessions in PlayerPrefs under adsSuppressed. With 3, the fourth call ever is the first that
	/// tries to show an ad.
	/// </summary>
	public int adsToSuppress = 3;

	/// <summary>
	/// Held while an ad is showing; the closed and show-failed handlers each call it once and then
	/// clear it.
	/// </summary>
	private System.Action adCallback;

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(this);
			return;
		}
		instance = this;
		GameObject.DontDestroyOnLoad(gameObject);
		string bundleID = Application.identifier;
		// Chooses ironsourceAmazonAppKey when the bundle identifier contains the checked
		// substring, otherwise ironsourceGoogleAppKey. vunglePlacementID is set to the Android
		// value either way.
		if (bundleID.Contains("amazon"))
		{
			ironsourceAppKey = ironsourceAmazonAppKey;
		}
		else
		{ 
			ironsourceAppKey = ironsourceGoogleAppKey;
		}
		JALVIBEXAdManager.vunglePlacementID = vungleAndroidPlacementID;
	}
	
	public void StartIronsource()
	{ 
		IronSourceEvents.onRewardedVideoAdOpenedEvent += IronSourceEvents_onRewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += IronSourceEvents_onRewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += IronSourceEvents_onRewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += IronSourceEvents_onRewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += IronSourceEvents_onRewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += IronSourceEvents_onRewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += IronSourceEvents_onRewardedVideoAdShowFailedEvent;

		Debug.Log("Starting Ironsource, [THIRDPARTYTARGETEDADVERTISING] policy control accepted: [" + bfgManager.didAcceptPolicyControl("THIRDPARTYTARGETEDADVERTISING") + "]");
		
		// Only the rewarded video unit is initialised, using the key chosen in Awake, so this must
		// run after Awake.
		IronSource.Agent.init (ironsourceAppKey, IronSourceAdUnits.REWARDED_VIDEO);
	}

	public static JALVIBEXAdManager GetInstance()
	{
		return instance;
	}

	void IronSourceEvents_onRewardedVideoAdShowFailedEvent (IronSourceError error)
	{
			Debug.Log("IronSourceEvents\nRewarded video failed to play with error code: "+error.getErrorCode()
			                          + ". Error description: "+error.getDescription());

		Time.timeScale = 1;
		if (this.adCallback != null) {
			this.adCallback ();
			this.adCallback = null;
		}
	}

	void IronSourceEvents_onRewardedVideoAdRewardedEvent (IronSourcePlacement placement)
	{
	}
	
	void IronSourceEvents_onRewardedVideoAdEndedEvent ()
	{
	}
	
	void IronSourceEvents_onRewardedVideoAdStartedEvent ()
	{
		// Stopping Time.timeScale freezes Unity-timed game logic during the ad; the closed and
		// show-failed handlers set it back to 1.
		Time.timeScale = 0;
	}
	
	void IronSourceEvents_onRewardedVideoAvailabilityChangedEvent (bool available)
	{
		Debug.Log("IronSourceEvents\nRewarded video availability is now: " +  available);

		// adReady mirrors the SDK's last availability event; PlayIronsourceAd also asks the SDK
		// directly and needs both to be true.
		this.adReady = available;
	}
	
	void IronSourceEvents_onRewardedVideoAdClosedEvent ()
	{
		Time.timeScale = 1;
		if (this.adCallback != null) {
			this.adCallback ();
			this.adCallback = null;
		}
	}
	
	void IronSourceEvents_onRewardedVideoAdOpenedEvent ()
	{
	}

	public void PlayIronsourceAd(string location, System.Action callback = null)
	{
		// The suppression check runs before the availability check, so a suppressed call uses no
		// ad even when one is ready.
		int suppressed = PlayerPrefs.GetInt ("adsSuppressed", 0);
		if (suppressed < instance.adsToSuppress)
		{
			suppressed++;
			PlayerPrefs.SetInt ("adsSuppressed", suppressed);
			if (callback != null)
				callback ();
			return;
		}

		Debug.Log ("PlayIronsourceAd: Attempting ad play");
		if (!instance.adReady || !IronSource.Agent.isRewardedVideoAvailable())
		{
			Debug.Log ("PlayIronsourceAd: ad is not yet available to play");
			if (callback != null)
				callback ();
			return;
		}
		// Stored on the shared instance, which is where the event handlers read it.
		instance.adCallback = callback;
		Debug.Log ("PlayIronsourceAd: Playing ad");
		bfgGameReporting.logRewardedVideoSeenWithProviderVideoLocation ("Ironsource", location);
		IronSource.Agent.showRewardedVideo();
	}
	
	void OnApplicationPause(bool pauseStatus) 
	{
		// Forwards Unity's pause and resume to the SDK.
		IronSource.Agent.onApplicationPause(pauseStatus);
	}
}
