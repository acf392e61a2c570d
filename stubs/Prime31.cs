// Stand-in for the Prime31 Android plugins (Etcetera alerts, Play Game Services, Google billing):
// nothing is shown or sent; each call logs what it was asked and the events carry the answers.
// Billing answers unpaid: only a test's own call raises a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public static class EtceteraAndroid {
		public static void showAlert (string title, string message, string positiveButton, string negativeButton) {
			Debug.Log ("Alert: " + title + " [" + positiveButton + "/" + negativeButton + "]");
		}
	}

	public static class EtceteraAndroidManager {
		public static Action<string> alertButtonClickedEvent;
		public static Action alertCancelledEvent;
	}

	public static class PlayGameServices {
		static bool signedIn;

		public static void authenticate () {
			Debug.Log ("PlayGameServices: signed in");
			signedIn = true;
			// Sign-in succeeds at once and its event fires inside this call, unlike the real
			// plugin, which signs in asynchronously and can fail.
			GPGManager.authenticationSucceededEvent?.Invoke ("player");
		}

		public static void signOut () {
			Debug.Log ("PlayGameServices: signed out");
			signedIn = false;
		}

		public static bool isSignedIn () {
			return signedIn;
		}

		public static void submitScore (string leaderboardId, long score, string scoreTag) {
			Debug.Log ("PlayGameServices: submitScore " + leaderboardId + " " + score);
		}

		public static void unlockAchievement (string achievementId, bool showsCompletionNotification) {
			Debug.Log ("PlayGameServices: unlockAchievement " + achievementId);
		}
	}

	public static class GPGManager {
		public static Action<string> authenticationSucceededEvent;
	}

	public static class GoogleIAB {
		public static void init (string publicKey) {
			Debug.Log ("GoogleIAB: init");
		}

		public static void queryInventory (string[] skus) {
			Debug.Log ("GoogleIAB: queryInventory " + string.Join (",", skus));
			// The inventory answer comes at once and empty, so no earlier purchase is restored;
			// the real plugin answers later from Google Play.
			GoogleIABManager.queryInventorySucceededEvent?.Invoke (new List<GooglePurchase> (), new List<GoogleSkuInfo> ());
		}
	}

	public static class GoogleIABManager {
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
	}

	public class GooglePurchase {
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }
		public string productId;
		public GooglePurchaseState purchaseState;
	}

	public class GoogleSkuInfo {
	}
}
