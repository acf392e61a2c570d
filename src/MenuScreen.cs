/*
 * Base for menu screens: Init hashes the object's name, and Show activates the screen and plays
 * the animator state of that name. Init must run before Show, which MenuManager's Awake ensures.
 */
using UnityEngine;

public class MenuScreen : BaseClass {
	public virtual void Init () {
		clip = Animator.StringToHash(name);
	}
	
	public int clip;
	public virtual void Show () {
		gc.SetActive (true);
		if (anim != null) {
			anim.Play (clip);
		}
	}
}
