/*
 * Runs one round of play. Awake loads the stored best, today's best and average score and
 * registers the static instance. Play either shows a one-time recording prompt, whose answer or
 * cancel calls back into Play, or starts the round, optionally starting Everyplay recording with a
 * thumbnail coroutine. GameOver folds the score into the stored totals and bests, reports to Play
 * Games, and after a one-second coroutine stops recording and shows Results. The running property
 * gates both the thumbnail loop and the pause menu.
 */
using UnityEngine;
using Prime31;
using System.Collections;

public class Game : BaseClass {
    public static Game instance;
    public Spawner rowSpawner;
    public bool started;
    public GameObject swipe;
    static bool firstTime = true;
    public static bool firstRow;
    public Font font;
    public bool gameOver;
    public TextMesh scoreText;
    int _score;

    public TextAsset levelsJson;

    public MyButton btnQuit;

    public int totalScore;
    public int hs;
    public int hsToday;
    public int average;

    public int testPart;

    public MyButton pauseButton;

    /// <summary>
    /// Caps the frame step at 1/30 s, so a 0.1 s hitch advances game code by only about 0.033 s.
    /// </summary>
    public static float deltaTime {
        get {
            float dt = Time.deltaTime;
            if (dt > 1f / 30f) dt = 1f / 30f;
            return dt;
        }
    }
    public int score {
        get {
            return _score;
        }
        // Plays a sound when the new value equals one of the stored marks; with average 12,
        // hsToday 25 and hs 40, it sounds at exactly 12, 25 and 40.
        set {
            if (value == hs || value == hsToday || value == average) {
                MyPlayer.instance.start.Play();
            }
            _score = value;
            scoreText.text = _score.ToString();
        }
    }
    public bool running {
        get {
            // False while timeScale is not 1 (0 during the recording alert) and after game over.
            return started && Time.timeScale == 1 && !gameOver;
        }
    }
    void Awake() {
        Shader.WarmupAllShaders();
        hs = EncryptedPlayerPrefs.GetInt("highscore", 0);
        // The key includes the day of year and year, so each new day starts today's best at 0.
        hsToday = EncryptedPlayerPrefs.GetInt("highscore_" + System.DateTime.Now.DayOfYear + "_" + System.DateTime.Now.Year, 0);
        // Defaulting the games count to 1 makes a fresh install give 0/1 = 0; 250 total over 3
        // games gives 83.33, rounded to 83.
        average = Mathf.RoundToInt((float)EncryptedPlayerPrefs.GetInt("total_score", 0) / EncryptedPlayerPrefs.GetInt("total_games", 1));

        totalScore = EncryptedPlayerPrefs.GetInt("total_score", 0);
        // The flag is static, so antialiasing is set once per app run, not on every scene reload.
        if (firstTime) {
            QualitySettings.antiAliasing = 0;
            firstTime = false;
        }

        Application.targetFrameRate = 60;
        instance = this;

    }

    void OnDialog(string s) {
        // Matches the "Yes" button label passed to showAlert.
        if (s == "Yes") MenuManager.record = true;
        else MenuManager.record = false;

        OnDialogCancelled();
    }

    void OnDialogCancelled() {
        Time.timeScale = 1;
        // Unsubscribing keeps later alerts from calling back into this round.
        EtceteraAndroidManager.alertButtonClickedEvent -= OnDialog;
        EtceteraAndroidManager.alertCancelledEvent -= OnDialogCancelled;
        // The first-time flag is already 0 here, so Play goes on to start the round.
        Play();
    }

    public void Play() {
        if (PlayerPrefs.GetInt("play_very_first_time", 1) == 1) {
            // Play is frozen while the alert is open and the round waits for the answer, so it
            // records as chosen; an answer or a cancel restores timeScale 1 and plays.
            Time.timeScale = 0;

            EtceteraAndroidManager.alertButtonClickedEvent += OnDialog;
            EtceteraAndroidManager.alertCancelledEvent += OnDialogCancelled;
            EtceteraAndroid.showAlert("Turn on recording", "Do you want to enable EveryPlay recording? Turning it on can impact performance on some devices. You can change this setting at any time in the settings screen", "Yes", "No");
            PlayerPrefs.SetInt("play_very_first_time", 0);
            return;
        }

        // After a finished round, Play reloads through MenuManager with autoStart instead of
        // restarting in place.
        if (gameOver) {
            MenuManager.autoStart = true;
            MenuManager.instance.Reload();
        } else {
            MenuManager.thumbnail = null;
            if (MenuManager.record) {
                var minDimension = 347;
                float scale = (float)Mathf.Min(Screen.width, Screen.height) / Mathf.Max(Screen.width, Screen.height);
                var otherDimension = (int)(minDimension * scale);
                otherDimension = 231;
                // Portrait thumbnail target: width otherDimension, height 347.
                var tt = new Texture2D(otherDimension, minDimension, TextureFormat.RGBA32, false);
                tt.wrapMode = TextureWrapMode.Clamp;
                Everyplay.SetThumbnailTargetTexture(tt);
                Everyplay.StartRecording();
                StartCoroutine(CoThumbs());
            }
            started = true;
            MenuManager.instance.ShowScreen("Hud");
            MyPlayer.instance.Begin();
        }
    }

    IEnumerator CoThumbs() {
        // The first thumbnail comes 0.5–2 s in, then one every 1–10 s. The loop ends at the first
        // check after running turns false.
        yield return new WaitForSeconds(Random.Range(0.5f, 2f));
        while (running) {
            if (MenuManager.record) {
                Everyplay.TakeThumbnail();
            }
            yield return new WaitForSeconds(Random.Range(1f, 10f));
        }
    }

    public void GameOver() {
        if (MenuManager.record)
            Everyplay.TakeThumbnail();
        gameOver = true;
        pauseButton.gc.SetActive(false);
        Time.timeScale = 1;
        MenuManager.instance.bannerDelay = 0.5f;
        // Totals and bests are saved before the delayed Results screen reads them.
        totalScore += score;
        EncryptedPlayerPrefs.SetInt("total_score", totalScore);
        EncryptedPlayerPrefs.SetInt("total_games", EncryptedPlayerPrefs.GetInt("total_games", 0) + 1);
        // The bests change only here, so the score setter compares against the previous round's
        // marks.
        hs = Mathf.Max(hs, score);
        hsToday = Mathf.Max(hsToday, score);
        EncryptedPlayerPrefs.SetInt("highscore", hs);
        EncryptedPlayerPrefs.SetInt("highscore_" + System.DateTime.Now.DayOfYear + "_" + System.DateTime.Now.Year, hsToday);
        if (PlayGameServices.isSignedIn()) {
            PlayGameServices.submitScore(MenuManager.instance.droidLeaderboard, score, string.Empty);
            for (var a = 0; a < MenuManager.instance.droidScoreAchievements.Length; a++) {
                // A threshold of 0 unlocks only on a score of exactly 0. Other thresholds unlock
                // at or above; with thresholds 0, 10 and 50, a score of 12 unlocks only 10.
                if (MenuManager.instance.droidScoreAchievements[a].score == 0) {
                    if (score == 0)
                        PlayGameServices.unlockAchievement(MenuManager.instance.droidScoreAchievements[a].id, true);
                } else if (score >= MenuManager.instance.droidScoreAchievements[a].score)
                    PlayGameServices.unlockAchievement(MenuManager.instance.droidScoreAchievements[a].id, true);

            }

        }
        // This check sits outside the sign-in check, so it runs whether or not the player is
        // signed in.
        if (PlayerPrefs.GetInt("is_first_game", 1) == 1) {
            PlayGameServices.unlockAchievement("FIRST_GAME_ACHIEVEMENT_ID", true);
            PlayerPrefs.SetInt("is_first_game", 0);
        }
        StartCoroutine(CoGameOver());
    }

    IEnumerator CoGameOver() {
        yield return new WaitForSeconds(1);
        // The score metadata is set before StopRecording.
        if (MenuManager.record)
            Everyplay.SetMetadata("score", _score);
        if (MenuManager.record)
            Everyplay.StopRecording();
        MenuManager.instance.ShowScreen("Results");
    }

    void OnApplicationPause(bool paused) {
        // Shows the pause menu only when the app is paused during a live round.
        if (paused && running && !gameOver) {
            MenuManager.instance.pauseMenu.Show();
        }

    }
}
