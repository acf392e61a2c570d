/*
 * ApplovinConnector is an IConnector whose CanShow always returns false and whose Initialize and
 * Show do nothing. ApplovinListener pauses time and mutes the music while an interstitial is
 * displayed.
 */
using UnityEngine;

public class ApplovinConnector : IConnector {
	public ApplovinConnector () {}
	
	public bool CanShow {
		get {
			return false;
		}
	}
	
	public void Initialize () {
	}
	
	public void Show () {
	}
}

public class ApplovinListener : BaseClass {

	void Awake () {
		DontDestroyOnLoad(gc);
	}

	/// <summary>
	/// Only the two exact event strings below have any effect; hiding restores a time scale of 1
	/// and a music volume of 0.4.
	/// </summary>
	void onAppLovinEventReceived(string ev) {
		if(ev == "DISPLAYEDINTER") {
			Time.timeScale = 0.0f;
			
			MusicManager.instance.GetComponent<AudioSource>().volume = 0f;
		}
		if(ev == "HIDDENINTER") {
			Time.timeScale = 1.0f;
			
			MusicManager.instance.GetComponent<AudioSource>().volume = 0.4f;
		}
	}
}
