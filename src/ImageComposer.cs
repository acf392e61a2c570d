/*
 * Produces a copy of the original texture with the current score and the stored high score stamped
 * in as digit sprites. It is reached through the static instance set in Awake.
 */
using UnityEngine;

public class ImageComposer : BaseClass {
	public static ImageComposer instance;
	public Texture2D original;
	public Sprite[] digits;
	
	void Awake () {
		instance = this;
	}
	
	public Texture2D GetImage () {
		Texture2D t = new Texture2D(original.width,original.height, TextureFormat.RGBA32, false);
		t.SetPixels(original.GetPixels());
		
		int score = Game.instance.score;
		string scoreString = score.ToString();
		// Digits are 25 px apart and centred on x=90; for "123" the start is 90 - 37.5 = 52.5,
		// giving x = 52, 77 and 102 after the int cast in AddDigit.
		for (int index = 0; index < scoreString.Length; index++) {
			// The sprite is picked by digit value, so digits must hold sprites for each digit 0–9
			// that appears.
			AddDigit(t, digits[int.Parse(scoreString[index].ToString())].texture, new Vector2(90f - scoreString.Length*25f/2f + 25f*index,100f));
		}
		score = EncryptedPlayerPrefs.GetInt("highscore", 0);
		scoreString = score.ToString();
		for (int index = 0; index < scoreString.Length; index++) {
			AddDigit(t, digits[int.Parse(scoreString[index].ToString())].texture, new Vector2(245f - scoreString.Length*25f/2f + 25f*index,100f));
		}
		
		t.Apply();
		return t;
	}
	
	public void AddDigit (Texture2D tex, Texture2D digit, Vector2 pos) {
		// The digit rectangle must lie inside tex, and both textures must be readable.
		Color[] pixels = tex.GetPixels((int)pos.x, (int)pos.y, digit.width, digit.height);
		Color[] pixels2 = new Color[pixels.Length];
		
		Color[] pixelsDigit = digit.GetPixels();
		
		Debug.Log (pixelsDigit.Length);
		Debug.Log (pixels.Length);
		
		for (int i = 0; i < pixels.Length; i++) {
			// Alpha blending: a transparent digit pixel keeps the background, and an opaque one
			// replaces it.
			pixels2[i] = Color.Lerp(pixels[i], pixelsDigit[i], pixelsDigit[i].a);
		}
		
		tex.SetPixels((int)pos.x, (int)pos.y, digit.width, digit.height, pixels2);
		
		tex.Apply(false);
		
	}
}
