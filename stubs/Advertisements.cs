// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is loaded, Initialize logs.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static void Initialize (string appId) {
			Debug.Log ("UnityAds: Initialize");
		}
	}
}
