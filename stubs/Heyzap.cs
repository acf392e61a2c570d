// Stand-in for the Heyzap ad SDK: no ad is shown. Each call logs what it was asked; a shown ad
// tells its display listener "show".
using UnityEngine;

namespace Heyzap {
	public static class HeyzapAds {
		public static void Start (string publisherId, int options) {
			Debug.Log ("Heyzap: Start");
		}
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener (string adState, string adTag);
		static AdDisplayListener listener;

		public static void SetDisplayListener (AdDisplayListener displayListener) {
			listener = displayListener;
		}

		public static void Show () {
			Debug.Log ("Heyzap: interstitial shown");
			listener?.Invoke ("show", string.Empty);
		}
	}

	public static class HZBannerAd {
		public delegate void AdDisplayListener (string adState, string adTag);
		static AdDisplayListener listener;

		public static void SetDisplayListener (AdDisplayListener displayListener) {
			listener = displayListener;
		}

		public static void ShowWithOptions (HZBannerShowOptions options) {
			Debug.Log ("Heyzap: banner shown at " + options.Position);
			listener?.Invoke ("show", string.Empty);
		}

		public static void Hide () {
			Debug.Log ("Heyzap: banner hidden");
		}
	}

	public class HZBannerShowOptions {
		public string Position;
	}
}
