// The start: does the engine's part only. It loads "Main", runs its frames and passes the player's
// taps on: for each score on the command line, one round scored one point at a time.
using System;
using Prime31;
using UnityEngine;

public static class Program {
	public static void Main (string[] args) {
		Launch ();
		foreach (string points in args) {
			Play ();
			Score (int.Parse (points));
			End ();
		}
	}

	public static void Launch () {
		Engine.levels["Main"] = MainScene.Build;
		Application.LoadLevel ("Main");
		Engine.Run (0.5f);
		Console.WriteLine ("Screen: " + MenuManager.instance.currentScreen);
	}

	// Taps Play; after a round this reloads "Main" and the round starts by itself.
	public static void Play () {
		Game.instance.Play ();
		if (EtceteraAndroidManager.alertButtonClickedEvent != null) {
			Console.WriteLine ("Recording question answered: Yes");
			EtceteraAndroidManager.alertButtonClickedEvent ("Yes");
		}
		Engine.Run (0.2f);
		Console.WriteLine ("Screen: " + MenuManager.instance.currentScreen);
	}

	public static void Score (int points) {
		for (int point = 0; point < points; point++) {
			Game.instance.score++;
			Engine.Run (0.05f);
		}
		Console.WriteLine ("Score: " + Game.instance.scoreText.text);
	}

	public static void End () {
		Game.instance.GameOver ();
		Engine.Run (1.1f);
		float average = (float)EncryptedPlayerPrefs.GetInt ("total_score", 0) / EncryptedPlayerPrefs.GetInt ("total_games", 1);
		Console.WriteLine ("Screen: " + MenuManager.instance.currentScreen + ", score " + Game.instance.score + ", best " + Game.instance.hs
			+ ", today's best " + Game.instance.hsToday + ", average " + Mathf.RoundToInt (average));
	}
}
