/*
 * xUnit tests that start the game through Program.Launch or Program.Play, then check the results
 * through PlayerPrefs, EncryptedPlayerPrefs and the text that Jobs.Log captures. Each test writes
 * the saved values it depends on before launching, so that the launch reads them. Some tests put
 * shared state back at the end, such as sign-in, the chosen player and the recording flag, so that
 * later tests start from the same setup.
 */
using Prime31;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class Rules {
	[Fact]
	public void GetNetworksIgnoresBadSettingsAndFallsBackToBackups () {
		Program.Launch ();
		var ads = InterstitialManager.instance;
		// Saves a valid baseline first, so each bad string below has a value to fall back to.
		ads.GetNetworks ("2\ninmobi\napplovin");
		// Each of these strings is expected to leave the rate and the saved setting unchanged.
		foreach (string bad in new string[] { "4\ninmobi", "x\ninmobi\napplovin", "4\ninmobi\nadcolony" }) {
			ads.GetNetworks (bad);
			Assert.Equal (2, ads.rate);
			Assert.Equal ("2\ninmobi\napplovin", PlayerPrefs.GetString ("ad_networks_mediation"));
		}
		// The third line splits on commas, so networks becomes chartboost, then inmobi.
		ads.GetNetworks ("4\nadcolony\nchartboost,inmobi");
		Assert.Equal (4, ads.rate);
		Assert.Equal (new string[] { "chartboost", "inmobi" }, ads.networks);
	}

	[Fact]
	public void ChooseNetworkTriesEachUntriedBackupThenStops () {
		Program.Launch ();
		var ads = InterstitialManager.instance;
		ads.GetNetworks ("1\napplovin\nchartboost,unityads");
		ads.Show ();
		// All three networks must be reported as unavailable and none shown, so the chain ends
		// after the last backup.
		string log = Jobs.Log (() => ads.ChooseNetwork (false));
		Assert.Contains ("can't show applovin", log);
		Assert.Contains ("can't show chartboost", log);
		Assert.Contains ("can't show unityads", log);
		Assert.DoesNotContain ("showing", log);
	}

	/// <summary>
	/// Starts a round, forces the score, and returns what GameOver logs.
	/// </summary>
	static string Over (int score) {
		Program.Play ();
		Game.instance.score = score;
		return Jobs.Log (Game.instance.GameOver);
	}

	[Fact]
	public void AchievementsFollowTheScoreAndTheFirstGame () {
		// Sign-in is needed for any submission, and deleting is_first_game makes the next game
		// count as the first.
		PlayGameServices.authenticate ();
		PlayerPrefs.DeleteKey ("is_first_game");
		Program.Launch ();
		string log = Over (0);
		Assert.Contains ("ACHIEVEMENT_0", log);
		Assert.DoesNotContain ("ACHIEVEMENT_50", log);
		Assert.Contains ("FIRST_GAME", log);
		// The first game is already past, so 50 earns only ACHIEVEMENT_50.
		log = Over (50);
		Assert.DoesNotContain ("ACHIEVEMENT_0", log);
		Assert.Contains ("ACHIEVEMENT_50", log);
		Assert.DoesNotContain ("ACHIEVEMENT_100", log);
		Assert.DoesNotContain ("FIRST_GAME", log);
		// While signed out, a score of 100 submits nothing.
		PlayGameServices.signOut ();
		log = Over (100);
		Assert.DoesNotContain ("submitScore", log);
		Assert.DoesNotContain ("ACHIEVEMENT_100", log);
		PlayGameServices.authenticate ();
	}

	[Fact]
	public void AverageIsZeroWithoutGamesAndRounded () {
		EncryptedPlayerPrefs.DeleteKey ("total_score");
		EncryptedPlayerPrefs.DeleteKey ("total_games");
		Program.Launch ();
		// With no saved games the average is 0.
		Assert.Equal (0, Game.instance.average);
		EncryptedPlayerPrefs.SetInt ("total_score", 250);
		EncryptedPlayerPrefs.SetInt ("total_games", 3);
		// Relaunching reads the new totals: 250 / 3 = 83.33, which is expected as 83.
		Program.Launch ();
		Assert.Equal (83, Game.instance.average);
	}

	[Fact]
	public void EditedSavedValuesReadAsTheDefault () {
		EncryptedPlayerPrefs.SetInt ("int", 42);
		// Overwriting the raw key after the encrypted write makes the stored value mismatch its
		// checks.
		PlayerPrefs.SetInt ("int", 43);
		Assert.Equal (-1, EncryptedPlayerPrefs.GetInt ("int", -1));
		Assert.False (EncryptedPlayerPrefs.HasKey ("int"));
		EncryptedPlayerPrefs.SetFloat ("float", 1.25f);
		PlayerPrefs.SetFloat ("float", 2.25f);
		Assert.Equal (-1f, EncryptedPlayerPrefs.GetFloat ("float", -1f));
		Assert.False (EncryptedPlayerPrefs.HasKey ("float"));
		EncryptedPlayerPrefs.SetString ("string", "text");
		PlayerPrefs.SetString ("string", "edited");
		Assert.Equal ("default", EncryptedPlayerPrefs.GetString ("string", "default"));
		Assert.False (EncryptedPlayerPrefs.HasKey ("string"));
	}

	[Fact]
	public void DeleteKeyRemovesTheValueAndItsChecks () {
		EncryptedPlayerPrefs.SetInt ("deleted", 1);
		EncryptedPlayerPrefs.DeleteKey ("deleted");
		// An encrypted value is stored with three companion keys, and all of them must go.
		foreach (string key in new string[] { "deleted", "deleted_checksum", "deleted_used_key", "deleted_type" })
			Assert.False (PlayerPrefs.HasKey (key));
	}

	[Fact]
	public void EachCharacterUnlocksAtItsScore () {
		// Score that each character index needs; index 0 needs nothing, so the loop starts at 1.
		int[] needed = { 0, 50, 100, 250, 500, 1000 };
		for (int index = 1; index < needed.Length; index++) {
			// One point below the threshold must show the lock, and exactly at it must not.
			foreach (int best in new int[] { needed[index] - 1, needed[index] }) {
				EncryptedPlayerPrefs.SetInt ("highscore", best);
				Program.Launch ();
				MyPlayer.instance.index = index;
				Engine.Run (0.02f);
				Assert.Equal (best < needed[index], Jobs.Home.locked.gc.activeSelf);
			}
		}
		// Resets the chosen player for other tests.
		PlayerPrefs.SetInt ("player", 0);
	}

	[Theory]
	[InlineData ("Yes", true)]
	[InlineData ("No", false)]
	[InlineData (null, false)]
	public void FirstPlayAsksOnceWhetherToRecord (string answer, bool record) {
		MenuManager.record = false;
		Everyplay.StopRecording ();
		// Clears the first-play flag so that the recording prompt appears.
		PlayerPrefs.DeleteKey ("play_very_first_time");
		Program.Launch ();
		Assert.Contains ("Turn on recording", Jobs.Log (Game.instance.Play));
		Assert.Equal (0f, Time.timeScale);
		// A cancel must act like answering No.
		if (answer == null)
			EtceteraAndroidManager.alertCancelledEvent ();
		else
			EtceteraAndroidManager.alertButtonClickedEvent (answer);
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal (record, MenuManager.record);
		Assert.Equal (record, Everyplay.IsRecording ());
		// The prompt appears only on the very first play.
		Program.Launch ();
		Assert.DoesNotContain ("Turn on recording", Jobs.Log (Game.instance.Play));
		MenuManager.record = true;
	}
}
