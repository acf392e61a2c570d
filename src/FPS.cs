/*
 * Shows the frame rate from the last frame; deltaTime 0.02 gives "-50.0", because rates under 55
 * get a minus prefix and others get a plus.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	public TextMesh text;
	
	private const string plus = "+";
	private const string min = "-";
	
	void Update () {
		float fps = 1f / Time.deltaTime;
		text.text = (fps < 55f? min : plus) + fps.ToString ("#,##0.0");
	}
}
