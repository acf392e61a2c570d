using UnityEngine;

public class MyPlayer : BaseClass {
	public static MyPlayer instance;
	public AudioSource start;
	public int index;
	
	void Awake () {
		instance = this;
		index = PlayerPrefs.GetInt("player", 0);
	}
	
	public void Begin () {
		start.Play ();
	}
}
