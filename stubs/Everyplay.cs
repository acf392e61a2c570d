// Stand-in for the Everyplay gameplay-recording SDK: no screen is recorded here. It keeps whether it
// records and the thumbnail target, and hands that texture back when a thumbnail is taken.
using UnityEngine;

public static class Everyplay {
	public delegate void ReadyForRecordingDelegate (bool enabled);
	public delegate void ThumbnailTextureReadyDelegate (Texture2D texture, bool portrait);
	public static ReadyForRecordingDelegate ReadyForRecording;
	public static ThumbnailTextureReadyDelegate ThumbnailTextureReady;
	static bool recording;
	static Texture2D thumbnailTarget;

	public static bool IsSupported () {
		return false;
	}

	public static bool IsRecording () {
		return recording;
	}

	public static void StartRecording () {
		Debug.Log ("Everyplay: StartRecording");
		recording = true;
	}

	public static void StopRecording () {
		Debug.Log ("Everyplay: StopRecording");
		recording = false;
	}

	public static void SetThumbnailTargetTexture (Texture2D texture) {
		Debug.Log ("Everyplay: thumbnail target " + texture.width + "x" + texture.height);
		thumbnailTarget = texture;
	}

	public static void TakeThumbnail () {
		Debug.Log ("Everyplay: TakeThumbnail");
		if (recording)
			ThumbnailTextureReady?.Invoke (thumbnailTarget, true);
	}

	public static void SetMetadata (string key, object value) {
		Debug.Log ("Everyplay: SetMetadata " + key + " " + value);
	}
}
