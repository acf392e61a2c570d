// Builds the level "Main" as its scene file would hold it: every object and field that the scripts
// read. The art is blank placeholders.
using UnityEngine;

public static class MainScene {
	static T Add<T> (string name, Transform parent = null) where T : Component, new() {
		var gameObject = new GameObject (name);
		gameObject.transform.parent = parent;
		return gameObject.AddComponent<T> ();
	}

	static ScoreAchievement Achievement (int score) {
		return new ScoreAchievement { score = score, id = "ACHIEVEMENT_" + score };
	}

	static Texture2D Blank (int width, int height) {
		return new Texture2D (width, height, TextureFormat.RGBA32, false);
	}

	public static void Build () {
		Add<Camera> ("Main Camera");

		var menu = Add<MenuManager> ("MenuManager");
		menu.droidProducts = new string[] { "remove_ads" };
		menu.droidLeaderboard = "LEADERBOARD_ID";
		menu.droidScoreAchievements = new ScoreAchievement[] { Achievement (0), Achievement (50), Achievement (100) };
		var home = Add<HomeScreen> ("Home", menu.tc);
		home.locked = Add<BaseClass> ("Locked", home.tc);
		home.lockedText = Add<BaseClass> ("LockedText", home.locked.tc);
		home.lockedText.gc.AddComponent<TextMesh> ();
		home.btnPlay = Add<MyButton> ("Play", home.tc);
		home.btnPlayDisabled = Add<MyButton> ("PlayDisabled", home.tc);
		home.buttonBar = Add<BaseClass> ("ButtonBar", home.tc);
		home.btnSettings = Add<MyButton> ("Settings", home.tc);
		Add<MenuScreen> ("Hud", menu.tc);
		Add<MenuScreen> ("Results", menu.tc);
		menu.pauseMenu = Add<PauseMenu> ("PauseMenu", menu.tc);

		var game = Add<Game> ("Game");
		game.scoreText = Add<TextMesh> ("Score", game.tc);
		game.pauseButton = Add<MyButton> ("Pause", game.tc);
		game.swipe = new GameObject ("Swipe");
		game.rowSpawner = Add<Spawner> ("Rows", game.tc);

		var player = Add<MyPlayer> ("MyPlayer");
		player.start = player.gc.AddComponent<AudioSource> ();
		Add<MusicManager> ("MusicManager").gc.AddComponent<AudioSource> ();
		Add<InterstitialManager> ("InterstitialManager");
		Add<ApplovinListener> ("ApplovinListener");
		Add<CrossPromoVeldabex> ("CrossPromoVeldabex");

		var composer = Add<ImageComposer> ("ImageComposer");
		composer.original = Blank (350, 200);
		composer.digits = new Sprite[10];
		for (int digit = 0; digit < 10; digit++)
			composer.digits[digit] = new Sprite { texture = Blank (25, 40) };

		var fps = Add<FPS> ("FPS");
		fps.text = fps.gameObject.AddComponent<TextMesh> ();
	}
}
