/*
 * Keeps a single music player alive across scenes, and a mute setting that is persisted and cached
 * on first read.
 */
using UnityEngine;

public class MusicManager : BaseClass {
	public static MusicManager instance = null;

	private static bool? _muted = null;
	public static bool muted {
		get {
			if (_muted == null) {
				_muted = PlayerPrefs.GetInt("music_muted", 0) == 1;
			}
			
			return _muted.Value;
		}
		// Persists the choice and stops or starts playback on instance, which must already be set.
		set {
			PlayerPrefs.SetInt("music_muted", value ? 1 : 0);
			_muted = value;
			if (value == true) {
				instance.GetComponent<AudioSource>().Stop();
			} else {
				instance.GetComponent<AudioSource>().Play ();
			}
		}
	}
	
	void Start () {
		// A later copy destroys itself, so the first instance keeps playing across scene loads.
		if (instance != null) {
			Destroy(gc);
		} else {
			instance = this;
			DontDestroyOnLoad(gc);
			if (!muted)
				GetComponent<AudioSource>().Play();
		}
	}
}
