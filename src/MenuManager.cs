/*
 * Drives the menu layer and holds settings that persist across scene reloads. The first Awake in a
 * process sets up the SDKs and event handlers, and static firstTime stops that from repeating when
 * Reload loads the scene again. Every Awake registers the child MenuScreens and may start the
 * banner loop. Start then either starts a game or opens Home, and ShowScreen and Back switch
 * between registered screens.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Prime31;

using Facebook.Unity;

/// <summary>
/// Pairs a score with an id; the serializable class lets the arrays below be filled in the
/// inspector.
/// </summary>
[Serializable]
public class ScoreAchievement {
	public int score;
	public string id;
}

public class MenuManager : BaseClass {
	public static MenuManager instance;
	public static bool autoStart = false;
	public Dictionary<string, MenuScreen> screens = new Dictionary<string, MenuScreen>();
	
	public bool premium = false;
	
	public string gameName;
	public string gameNamePremium;
	public string startAppDevId;
	
	/*
	 * iOS 
	 */
	public string iOSLeaderboard;
	public string iOSLeaderboardPremium;
	public string iOSAppId;
	public string iOSAppIdPremium;
	public string iOSUnityAds;
	public string iOSAdBuddiz;
	public string iOSRevMob;
	public string iOSStartApp;
	public string iOSAppLovin;
	public string[] iOSProducts;
	public string iOSHashtagsTwitter;
	public string iosHashtagsFacebook;
	public ScoreAchievement[] iOSScoreAchievements;
	
	/*
	 * Android 
	 */
	public string droidLeaderboard;
	public string droidAppId;
	public string droidUnityAds;
	public string amazonUnityAds;
	public string droidAdBuddiz;
	public string droidAdMob;
	public string amazonAdMob;
	public string droidRevMob;
	public string droidStartApp;
	public string[] droidProducts;
	public string droidHashtagsTwitter;
	public string droidHashtagsFacebook;
	public ScoreAchievement[] droidScoreAchievements;
	
	public string internalName;
	
	public string fbId;
	
	
	public static string encryptionKey {
		get { return _encryptKey; }
		set { _encryptKey = value; }
	}
	
	public string currentScreen;
	public string prevScreen;
	
	private static string _encryptKey = "<ENCRYPTION_KEY>"; // crypto
	
	/// <summary>
	/// -1 marks "not yet loaded", so the encrypted value is read once and then cached. The setter
	/// writes through and saves at once.
	/// </summary>
	public static int totalPlays {
		get {
			if (_totalPlays == -1) {
				_totalPlays = EncryptedPlayerPrefs.GetInt("total_plays", 0);
			}
			return _totalPlays;
		}
		set {
			_totalPlays = value;
			EncryptedPlayerPrefs.SetInt("total_plays", value);
			PlayerPrefs.Save ();
		}
	}

	
	public PauseMenu pauseMenu;

	public static bool firstTime = true;
	
	/// <summary>
	/// Both properties return the same flag.
	/// </summary>
	public static bool adsDisabledReal {
		get {
			return _adsDisabled;
		}
	}
	private static int _totalPlays = -1;
	public static bool adsDisabled {
		get {
			return _adsDisabled;
		}
		// Setting true hides the banner at once, and setting false shows nothing by itself;
		// CoBanner decides that.
		set {
			if (value == true) {
				Heyzap.HZBannerAd.Hide ();
			}
			_adsDisabled = value;
		}
	}
	private static bool _adsDisabled = false;
	
	private static DateTime disabledTime;
	/// <summary>
	/// Stores the current time encrypted; Awake reads it back into disabledTime.
	/// </summary>
	public void DisableAdsTemp () {
		disabledTime = DateTime.Now;
		EncryptedPlayerPrefs.SetString("ads_disabled_temp", disabledTime.ToString());
		PlayerPrefs.Save ();
	}
	
	private static bool? _record = null;
	/// <summary>
	/// Cached on first read; a missing entry means recording is on.
	/// </summary>
	public static bool record {
		get {
			if (_record == null) {
				_record = PlayerPrefs.GetInt("record_gamplay", 1) == 1;
			}
			
			return _record.Value;
		}
		set {
			PlayerPrefs.SetInt("record_gamplay", value ? 1 : 0);
			_record = value;
		}
	}
	
	public static bool recordingReady = false;
	
	/// <summary>
	/// XOR is its own inverse, so this undoes SimpleEncryptFromString with the same key; any
	/// failure, such as invalid Base64, returns null.
	/// </summary>
	public static string SimpleDecryptToString(string data, string key) {
		try {
			var bytes = Convert.FromBase64String(data);
			for (int i = 0; i < bytes.Length; ++i)
				bytes[i] = (byte)(bytes[i] ^ key[i % key.Length]);
			return bytes.ToStraightString();
		}
		catch (System.Exception) {
			return null;
		}
	}
	
	public static string SimpleEncryptFromString(string str, string key) {
		byte[] bytes = str.ToStraightBytes();
		for (int i = 0; i < bytes.Length; ++i)
			bytes[i] = (byte)(bytes[i] ^ key[i % key.Length]);
		return Convert.ToBase64String(bytes);
	}

	
	public static Texture2D thumbnail = null;
	/// <summary>
	/// A completed purchase disables ads and persists that in encrypted prefs.
	/// </summary>
	private static void OnProductPurchased(GooglePurchase p) {
		adsDisabled = true;
		EncryptedPlayerPrefs.SetInt("removed_ads", 1);
	}
	
	
	public CameraClearFlags noSkybox;
	private bool bannerVisible;
	void Awake () {
		// Runs before the firstTime guard, so the clear flags are set on every scene load.
		Camera.main.clearFlags = noSkybox;
		if (Application.isEditor) {
			premium = false;
		}
		
		instance = this;
		EncryptedPlayerPrefs.Init ();
		if (firstTime) {
			FB.Init(() => {
				FB.ActivateApp();
			});

			MATSDK.MATBinding.Init ("<MAT_ADVERTISER_ID>", "<MAT_CONVERSION_KEY>");
			MATSDK.MATBinding.MeasureSession();
		
			
			// Falls back to a fixed default when the entry is missing, fails its checksum or does
			// not parse.
			string lastTime = EncryptedPlayerPrefs.GetString("ads_disabled_temp", "09/21/2010 00:00:00"); 
			if (!DateTime.TryParse(lastTime, out disabledTime))
				disabledTime = new DateTime(2010, 9, 21);

			
			Everyplay.ReadyForRecording += OnReadyForRecording; // quickfix
			Everyplay.ThumbnailTextureReady += OnThumbnailTextureReady;
			
			
			// A successful sign-in is remembered so that later launches authenticate again.
			GPGManager.authenticationSucceededEvent += (string s) => {
				PlayerPrefs.SetInt ("use_play", 1);
			};
			
			
			// Loaded before the banner check below, so a stored ad removal stops CoBanner from
			// starting.
			adsDisabled = EncryptedPlayerPrefs.GetInt("removed_ads", 0) == 1;
			

			
			// Authenticates on the very first launch and afterwards only if a sign-in has
			// succeeded before.
			if (PlayerPrefs.GetInt("very_first_time", 1) == 1) {
				PlayGameServices.authenticate();
				PlayerPrefs.SetInt ("very_first_time", 0);
			} else if (PlayerPrefs.GetInt("use_play", 0) == 1) {
				// enable auth
				PlayGameServices.authenticate ();
			}
			
			GoogleIAB.init( "<GOOGLE_PLAY_LICENSE_KEY>");
			GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
			// Only the first Android product is queried; its purchase is treated as ad removal.
			GoogleIAB.queryInventory(new string[]{droidProducts[0]} );
			GoogleIABManager.purchaseSucceededEvent += OnProductPurchased;
			
			
			Heyzap.HZBannerAd.AdDisplayListener bannerListener = (string adState, string adTag) => {
				Debug.Log ("HZ " + adState);
				if (adState.Equals("show")) {
					// We check whether we want to show a banner ad only when it is
					// actually loaded. We could do this check at the beginning
					// as well. It's just a matter of preference.
					if (Game.instance.running || CrossPromoVeldabex.instance.visible || _adsDisabled) {
						Heyzap.HZBannerAd.Hide();
					}
				}
			};
			
			// Set the listener for later
			Heyzap.HZBannerAd.SetDisplayListener(bannerListener);
			firstTime = false;
		}
		if (!_adsDisabled)
			StartCoroutine(CoBanner ());
		
		currentScreen = null;
		
		// Passing true includes inactive children. Each screen is keyed by its object name,
		// initialized, then hidden until ShowScreen.
		MenuScreen[] screens = tc.GetComponentsInChildren<MenuScreen>(true);
		for (int index = 0; index < screens.Length; index++) {
			this.screens[screens[index].name] = screens[index];
			screens[index].Init ();
			screens[index].gc.SetActive(false);
		}
	}

	public float bannerDelay = 1f;
	IEnumerator CoBanner () {
		
		// Waits for the interstitial manager to finish initializing.
		while (InterstitialManager.instance == null || !InterstitialManager.instance.initialized) {
			yield return 0; // banner shouldn't be shown before interstitial initialization
		}
		
		bool visible = false;
		// Checks every frame and changes state only when needed: it shows the banner at the top
		// outside gameplay and the cross-promo, and hides it when either starts. While ads are
		// disabled, the loop does nothing.
		while (true) {
			yield return 0;
			if (!_adsDisabled) {
				if (!visible && !Game.instance.running && !CrossPromoVeldabex.instance.visible) {
					// This shows the banner
					Heyzap.HZBannerAd.ShowWithOptions(new Heyzap.HZBannerShowOptions { Position = "top"}) ;
					visible = true;
				} else if (visible) {
					if (Game.instance.running || CrossPromoVeldabex.instance.visible) {
						Heyzap.HZBannerAd.Hide();
						visible = false;
					}
				}
			}
		}
	}
	
	private static void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		for (int index = 0; index < purchases.Count; index++) {
			// Any purchased entry for that product disables ads and persists it.
			if (purchases[index].purchaseState == GooglePurchase.GooglePurchaseState.Purchased && purchases[index].productId == instance.droidProducts[0]) { // no ads product item
				adsDisabled = true;
				EncryptedPlayerPrefs.SetInt("removed_ads", 1);
			}
		}
	}

	IEnumerator Start () {
		// autoStart is a one-shot flag: it is cleared here and the game starts after 0.1 s;
		// otherwise Home opens after 0.3 s.
		if (autoStart) {
			autoStart = false;
			yield return new WaitForSeconds(0.1f);
			Game.instance.Play ();
		} else {
			yield return new WaitForSeconds(0.3f);
			ShowScreen ("Home");
		}
	}
	
	public void ShowScreen(string name) {
		// The previous screen is recorded only when one is showing, so the first call leaves
		// prevScreen unchanged.
		if (currentScreen != null) {
			prevScreen = currentScreen;
			screens[currentScreen].gc.SetActive(false);
		}
		
		currentScreen = name;
		
		// name must be a key registered in Awake.
		screens[currentScreen].Show ();
	}
	
	public void Back () {
		// Going Home→Settings then Back returns to Home with prevScreen now Settings, so a second
		// Back toggles between the two.
		ShowScreen (prevScreen);
	}
	
	public void Reload () {
		// Stops any recording before the scene reloads; the static firstTime keeps SDK setup from
		// repeating.
		Everyplay.StopRecording();
		Application.LoadLevel("Main");
	}
	
	IEnumerator CoGameCenter () {
		yield return new WaitForSeconds(0.1f);
	}

	void OnApplicationPause (bool pauseStatus) {
		// Measures a new session each time the app resumes.
		if (!pauseStatus) {
			MATSDK.MATBinding.MeasureSession();
		}
	}
    
    public static void OnReadyForRecording(bool enabled) {
        // Recording readiness changes only when Everyplay is supported on the device.
        if (Everyplay.IsSupported()) {
            recordingReady = enabled;
        }
	}

    public static void OnThumbnailTextureReady(Texture2D texture, bool portrait) {
		thumbnail = texture;
		Debug.Log("EP:: textureReady");
	}
}
