/*
 * An IConnector that initializes Unity Ads with MenuManager's Android id, which needs
 * MenuManager.instance to be set first. CanShow always returns false.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsConnector : IConnector {
	public UnityAdsConnector () {}
	
	public bool CanShow {
		get {
			return false;
		}
	}
	
	public void Initialize () {
		
		Advertisement.Initialize (MenuManager.instance.droidUnityAds);
	}
	
	public void Show () {
	}
}
