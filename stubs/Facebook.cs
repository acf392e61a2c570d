// Stand-in for the Facebook SDK: nothing is sent; Init calls back at once.
using System;
using UnityEngine;

namespace Facebook.Unity {
	public static class FB {
		public static void Init (Action onInitComplete) {
			Debug.Log ("FB: Init");
			onInitComplete ();
		}

		public static void ActivateApp () {
			Debug.Log ("FB: ActivateApp");
		}
	}
}
