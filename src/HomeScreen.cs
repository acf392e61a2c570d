/*
 * Locks or unlocks the selected player on the home screen by comparing the high score with a
 * per-index threshold. The high score is read once in Start, and the check runs only when
 * MyPlayer's index changes.
 */
using UnityEngine;

public class HomeScreen : MenuScreen {
	private int hs;
	public BaseClass locked;
	public BaseClass lockedText;
	public BaseClass btnPlay;
	public BaseClass btnPlayDisabled;
	
	public BaseClass buttonBar;
	public BaseClass btnSettings;

	void Start () {
		hs = EncryptedPlayerPrefs.GetInt("highscore", 0);
	}
	
	int prevIndex = 0;
	
	void Update () {
		if (MenuManager.adsDisabledReal) {
			btnSettings.tc.localPosition = new Vector3(2.75f, 0f, -2f);
			buttonBar.tc.localPosition = new Vector3(1.375f, 0f, 0f);
		}
		
		int index = MyPlayer.instance.index;
		
		// The lock badge is reset to zero scale when shown, and this Lerp grows it back toward
		// full size each frame.
		locked.tc.localScale = Vector3.Lerp (locked.tc.localScale, Vector3.one, Game.deltaTime * 15f); 
		
		if (index != prevIndex) {
			int toScore = 0;
			
			// Thresholds are 1→50, 2→100, 3→250, 4→500, 5→1000; any other index needs 0 and is
			// always unlocked.
			if (index == 1)
				toScore = 50;
			else if (index == 2) 
				toScore = 100;
			else if (index == 3)
				toScore = 250;
			else if (index == 4)
				toScore = 500;
			else if (index == 5)
				toScore = 1000;
			
			if (hs < toScore) {
				locked.gc.SetActive(true);
				lockedText.txt.text = "SCORE " + toScore + "PTS TO UNLOCK";
				locked.tc.localScale = Vector3.zero;
				btnPlay.gc.SetActive(false);
				btnPlayDisabled.gc.SetActive(true);
			} else {
				// Only an unlocked choice is persisted as the selected player.
				PlayerPrefs.SetInt("player", index);
				locked.gc.SetActive(false);
				btnPlay.gc.SetActive(true);
				btnPlayDisabled.gc.SetActive(false);
			}
			prevIndex = index;
		}
	}
}
