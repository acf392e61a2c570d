using UnityEngine;

public class PauseMenu : MenuScreen {
	public override void Show () {
		base.Show ();
		Time.timeScale = 0;
	}
}
