// Stand-in for the MAT (Mobile App Tracking) analytics SDK: nothing is sent, each call logs.
using UnityEngine;

namespace MATSDK {
	public static class MATBinding {
		public static void Init (string advertiserId, string conversionKey) {
			Debug.Log ("MAT: Init");
		}

		public static void MeasureSession () {
			Debug.Log ("MAT: MeasureSession");
		}
	}
}
