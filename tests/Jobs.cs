using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The tests share one engine: each loads "Main" through the start and leaves what it changed as a
// later test needs it.
public class Jobs {
	internal static string Log (Action action) {
		var console = Console.Out;
		var log = new StringWriter ();
		Console.SetOut (log);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return log.ToString ();
	}

	internal static string Today {
		get { return "highscore_" + DateTime.Now.DayOfYear + "_" + DateTime.Now.Year; }
	}

	internal static HomeScreen Home {
		get { return (HomeScreen)MenuManager.instance.screens["Home"]; }
	}

	[Fact]
	public void LaunchShowsHomeAfterAFewTenthsOfASecond () {
		Engine.levels["Main"] = MainScene.Build;
		MenuManager.firstTime = true;
		Application.LoadLevel ("Main");
		string log = Log (() => Engine.Run (0.25f));
		foreach (string service in new string[] { "FB: ActivateApp", "MAT: MeasureSession", "signed in", "queryInventory remove_ads" })
			Assert.Contains (service, log);
		Assert.Null (MenuManager.instance.currentScreen);
		Assert.Equal (4, MenuManager.instance.screens.Count);
		Assert.All (MenuManager.instance.screens.Values, screen => Assert.False (screen.gc.activeSelf));
		Engine.Run (0.1f);
		Assert.Equal ("Home", MenuManager.instance.currentScreen);
		Assert.True (Home.gc.activeSelf);
		Assert.True (InterstitialManager.instance.initialized);
		Assert.Equal (!MusicManager.muted, MusicManager.instance.GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void CharacterNeedsItsBestAndTheChoiceIsRestored () {
		EncryptedPlayerPrefs.SetInt ("highscore", 50);
		Program.Launch ();
		MyPlayer.instance.index = 2;
		Engine.Run (0.02f);
		Assert.True (Home.locked.gc.activeSelf);
		Assert.Equal ("SCORE 100PTS TO UNLOCK", Home.lockedText.txt.text);
		Assert.False (Home.btnPlay.gc.activeSelf);
		Assert.True (Home.btnPlayDisabled.gc.activeSelf);
		MyPlayer.instance.index = 1;
		Engine.Run (0.02f);
		Assert.False (Home.locked.gc.activeSelf);
		Assert.True (Home.btnPlay.gc.activeSelf);
		Program.Launch ();
		Assert.Equal (1, MyPlayer.instance.index);
		PlayerPrefs.SetInt ("player", 0);
	}

	[Fact]
	public void PlayStartsTheRoundAndRecordsWithThumbnails () {
		MenuManager.record = true;
		Program.Launch ();
		Program.Play ();
		Assert.Equal ("Hud", MenuManager.instance.currentScreen);
		Assert.True (MyPlayer.instance.start.isPlaying);
		Assert.True (Everyplay.IsRecording ());
		Engine.Run (2.5f);
		Assert.Equal (231, MenuManager.thumbnail.width);
		Assert.Equal (347, MenuManager.thumbnail.height);
	}

	[Fact]
	public void ScoreTextFollowsAndEachMarkPlaysTheCue () {
		EncryptedPlayerPrefs.SetInt ("highscore", 30);
		EncryptedPlayerPrefs.SetInt (Today, 20);
		EncryptedPlayerPrefs.SetInt ("total_score", 20);
		EncryptedPlayerPrefs.SetInt ("total_games", 2);
		Program.Launch ();
		Program.Play ();
		var cue = MyPlayer.instance.start;
		foreach (int score in new int[] { 31, 30, 20, 10 }) {
			cue.Stop ();
			Game.instance.score = score;
			Assert.Equal (score != 31, cue.isPlaying);
			Assert.Equal (score.ToString (), Game.instance.scoreText.text);
		}
	}

	[Fact]
	public void GameOverSavesTheRoundAndShowsResults () {
		foreach (string key in new string[] { "highscore", Today, "total_score", "total_games" })
			EncryptedPlayerPrefs.DeleteKey (key);
		PlayGameServices.authenticate ();
		MenuManager.record = true;
		Program.Launch ();
		Program.Play ();
		Program.Score (7);
		string log = Log (() => {
			Game.instance.GameOver ();
			Engine.Run (0.9f);
		});
		Assert.Equal ("Hud", MenuManager.instance.currentScreen);
		log += Log (() => Engine.Run (0.2f));
		Assert.Equal ("Results", MenuManager.instance.currentScreen);
		Assert.Contains ("submitScore LEADERBOARD_ID 7", log);
		Assert.Contains ("SetMetadata score 7", log);
		Assert.False (Everyplay.IsRecording ());
		Assert.Equal (1, EncryptedPlayerPrefs.GetInt ("total_games"));
		Program.Launch ();
		Assert.Equal (7, Game.instance.hs);
		Assert.Equal (7, Game.instance.hsToday);
		Assert.Equal (7, Game.instance.average);
	}

	[Fact]
	public void PlayAfterARoundReloadsAndStartsByItself () {
		Program.Launch ();
		Program.Play ();
		Program.End ();
		var finished = Game.instance;
		Program.Play ();
		Assert.NotSame (finished, Game.instance);
		Assert.True (Game.instance.running);
		Assert.Equal ("Hud", MenuManager.instance.currentScreen);
	}

	[Fact]
	public void PausingTheAppMidRoundShowsThePauseMenu () {
		Program.Launch ();
		Engine.Pause (true);
		Assert.False (MenuManager.instance.pauseMenu.gc.activeSelf);
		Program.Play ();
		Engine.Pause (true);
		Assert.True (MenuManager.instance.pauseMenu.gc.activeSelf);
		Assert.False (Game.instance.running);
		Time.timeScale = 1;
	}

	[Fact]
	public void ScreensShowAndGoBack () {
		Program.Launch ();
		MenuManager.instance.ShowScreen ("Results");
		Assert.True (MenuManager.instance.screens["Results"].gc.activeSelf);
		Assert.False (Home.gc.activeSelf);
		MenuManager.instance.Back ();
		Assert.Equal ("Home", MenuManager.instance.currentScreen);
		Assert.True (Home.gc.activeSelf);
		Assert.False (MenuManager.instance.screens["Results"].gc.activeSelf);
	}

	[Fact]
	public void RemoveAdsPurchaseOrOwnedInventoryTurnsAdsOff () {
		Program.Launch ();
		Assert.False (MenuManager.adsDisabled);
		var purchase = new GooglePurchase { productId = "remove_ads", purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		Assert.Contains ("banner hidden", Log (() => GoogleIABManager.purchaseSucceededEvent (purchase)));
		Assert.Equal (1, EncryptedPlayerPrefs.GetInt ("removed_ads"));
		Engine.Run (0.02f);
		Assert.Equal (2.75f, Home.btnSettings.tc.localPosition.x);
		MenuManager.adsDisabled = false;
		var other = new GooglePurchase { productId = "other", purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		GoogleIABManager.queryInventorySucceededEvent (new List<GooglePurchase> { other }, new List<GoogleSkuInfo> ());
		Assert.False (MenuManager.adsDisabled);
		GoogleIABManager.queryInventorySucceededEvent (new List<GooglePurchase> { purchase }, new List<GoogleSkuInfo> ());
		Assert.True (MenuManager.adsDisabled);
		MenuManager.adsDisabled = false;
		EncryptedPlayerPrefs.DeleteKey ("removed_ads");
	}

	[Fact]
	public void BannerShowsOutsideARoundAndHidesInOne () {
		Assert.Contains ("banner shown", Log (Program.Launch));
		Assert.Contains ("banner hidden", Log (Program.Play));
	}

	[Fact]
	public void InterstitialsTakeTheirSettingsAndShowEveryRateCalls () {
		Program.Launch ();
		var ads = InterstitialManager.instance;
		ads.GetNetworks ("3\nfoo,Unity\nchartboost");
		Assert.Equal (new string[] { "unityads" }, ads.networks);
		Assert.Equal (new string[] { "chartboost" }, ads.backups);
		Assert.Equal ("3\nfoo,Unity\nchartboost", PlayerPrefs.GetString ("ad_networks_mediation"));
		ads.count = 0;
		Assert.DoesNotContain ("interstitial shown", Log (ads.Show) + Log (ads.Show));
		Assert.Contains ("interstitial shown", Log (ads.Show));
	}

	[Fact]
	public void AdDisplayEventsFreezePlayAndSilenceMusic () {
		Program.Launch ();
		var listener = Engine.objects.First (o => o.name == "ApplovinListener");
		var music = MusicManager.instance.GetComponent<AudioSource> ();
		listener.SendMessage ("onAppLovinEventReceived", "DISPLAYEDINTER");
		Assert.Equal (0f, Time.timeScale);
		Assert.Equal (0f, music.volume);
		listener.SendMessage ("onAppLovinEventReceived", "HIDDENINTER");
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal (0.4f, music.volume);
	}

	[Fact]
	public void MusicMuteIsKeptAndASecondManagerRemovesItself () {
		Program.Launch ();
		Program.Launch ();
		Assert.Single (Engine.objects, o => o.name == "MusicManager");
		var music = MusicManager.instance.GetComponent<AudioSource> ();
		MusicManager.muted = true;
		Assert.False (music.isPlaying);
		Assert.Equal (1, PlayerPrefs.GetInt ("music_muted"));
		MusicManager.muted = false;
		Assert.True (music.isPlaying);
	}

	[Fact]
	public void SavedValuesRoundTrip () {
		EncryptedPlayerPrefs.SetInt ("int", 42);
		EncryptedPlayerPrefs.SetFloat ("float", 1.25f);
		EncryptedPlayerPrefs.SetString ("string", "text");
		Assert.Equal (42, EncryptedPlayerPrefs.GetInt ("int"));
		Assert.Equal (1.25f, EncryptedPlayerPrefs.GetFloat ("float"));
		Assert.Equal ("text", EncryptedPlayerPrefs.GetString ("string"));
		Assert.True (EncryptedPlayerPrefs.HasKey ("float"));
	}

	[Fact]
	public void MenuManagerSettingsAreKept () {
		Program.Launch ();
		MenuManager.record = false;
		Assert.Equal (0, PlayerPrefs.GetInt ("record_gamplay"));
		MenuManager.record = true;
		MenuManager.totalPlays = 3;
		Assert.Equal (3, EncryptedPlayerPrefs.GetInt ("total_plays"));
		MenuManager.instance.DisableAdsTemp ();
		Assert.True (DateTime.TryParse (EncryptedPlayerPrefs.GetString ("ads_disabled_temp"), out DateTime _));
	}

	[Fact]
	public void TextCipherRoundTripsAndRejectsBadInput () {
		string secret = MenuManager.SimpleEncryptFromString ("score 120", "key");
		Assert.NotEqual ("score 120", secret);
		Assert.Equal ("score 120", MenuManager.SimpleDecryptToString (secret, "key"));
		Assert.Null (MenuManager.SimpleDecryptToString ("not base64!", "key"));
	}

	[Fact]
	public void ShareImageDrawsTheScoreAndTheBest () {
		EncryptedPlayerPrefs.SetInt ("highscore", 12);
		Program.Launch ();
		var composer = ImageComposer.instance;
		for (int digit = 0; digit < 10; digit++)
			composer.digits[digit].texture.SetPixels (Enumerable.Repeat (new Color (digit / 10f, 0f, 0f, 1f), 25 * 40).ToArray ());
		Game.instance.score = 7;
		var image = composer.GetImage ();
		Func<int, int, Color> pixel = (x, y) => image.GetPixels (x, y, 1, 1)[0];
		Assert.Equal (0.7f, pixel (77, 100).r);
		Assert.Equal (0.7f, pixel (101, 139).r);
		Assert.Equal (0f, pixel (76, 100).a);
		Assert.Equal (0f, pixel (77, 99).a);
		Assert.Equal (0.1f, pixel (220, 100).r);
		Assert.Equal (0.2f, pixel (269, 100).r);
		Assert.Equal (0f, pixel (270, 100).a);
	}

	[Fact]
	public void FpsShowsPlusAtFiftyFiveOrMore () {
		Program.Launch ();
		var text = Engine.objects.First (o => o.name == "FPS").GetComponent<TextMesh> ();
		Engine.Run (0.1f, 1f / 60f);
		Assert.Equal ("+60.0", text.text);
		Engine.Run (0.1f, 1f / 50f);
		Assert.Equal ("-50.0", text.text);
	}

	static BaseClass Box (float x, float offset) {
		var box = new GameObject ("Box").AddComponent<BaseClass> ();
		box.gc.AddComponent<BoxCollider2D> ().size = new Vector2 (1f, 1f);
		box.bcc2d.offset = new Vector2 (offset, 0f);
		box.tc.localPosition = new Vector3 (x, 0f, 0f);
		return box;
	}

	[Fact]
	public void BoxesOverlapOrNot () {
		Assert.True (Box (0f, 1f).Overlaps (Box (1.9f, 0f)));
		Assert.False (Box (0f, 0f).Overlaps (Box (1.1f, 0f)));
	}

	[Fact]
	public void ReadyThumbnailIsKept () {
		Program.Launch ();
		var texture = new Texture2D (2, 2, TextureFormat.RGBA32, false);
		Everyplay.ThumbnailTextureReady (texture, true);
		Assert.Same (texture, MenuManager.thumbnail);
	}
}
