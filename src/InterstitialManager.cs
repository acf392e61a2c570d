/*
 * Runs interstitial mediation as a persistent singleton. It initializes each connector, one frame
 * apart, then starts Heyzap. Its network lists come from a built-in default, then a saved copy,
 * then a remote text fetched periodically. Show throttles requests by rate and resets the retry
 * state. ChooseNetwork picks a random primary network and then falls back to untried backups.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class InterstitialManager : BaseClass {
	public static InterstitialManager instance;
	
	public int rate;
	public List<string> networks;
	public List<string> backups;
	
	public Dictionary<string, IConnector> connectors;
	
	public bool initialized = false;
	
	public int count = 0;
	
	private List<string> tried;
	
	private int tries;
	
	public InterstitialManager () {
		networks = new List<string>();
		backups = new List<string>();
		
		// Keys here are the only names GetNetworks accepts; a network not listed is dropped from
		// any config.
		connectors = new Dictionary<string, IConnector>
		{
			{"unityads", new UnityAdsConnector()},
			{"applovin", new ApplovinConnector()},
			{"inmobi", new InMobiConnector()},
			{"chartboost", new ChartboostConnector()}
			// add more here
		};
		
		tried = new List<string>();
	}
	
	IEnumerator Start () {
		// A second copy removes only this component, not its game object.
		if (instance != null) {
			Destroy(this);
			yield break;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		foreach(KeyValuePair<string, IConnector> entry in connectors)
		{	
			if (entry.Value != null) {
				// Waits one frame before each connector's Initialize.
				yield return 0; // if no events are raised right after initialized (e.g. DidClickAd, DidDismissAd, etc.) 
				entry.Value.Initialize();
			}
		}
		
		Heyzap.HeyzapAds.Start("<HEYZAP_PUBLISHER_ID>", 0);
		
		Heyzap.HZInterstitialAd.SetDisplayListener((string str, string t) => {
			Debug.Log(str + " [" + t + "]");
		});
		
		initialized = true;
		Debug.Log(true);
		
		// networks
		string defaultNetworks = "5\ninmobi\napplovin,applovin,applovin,unityads,chartboost,adcolony";
		string tmpNetworks = PlayerPrefs.GetString("ad_networks_mediation", defaultNetworks);
		
		// Parsing the default first makes sure valid lists exist even if the saved config is
		// rejected.
		GetNetworks (defaultNetworks);
		
		// if it's not first time
		if (PlayerPrefs.HasKey("ad_networks_mediation")) {
			GetNetworks (tmpNetworks);
		}
		
		// Refetches the remote config every 6000 seconds; a failed request keeps the current
		// lists.
		while (true) {
			WWW www = new WWW("http://www.config-host.example/remote/zzb_android.txt");
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			
			if (string.IsNullOrEmpty(www.error)) {
				GetNetworks (www.text);
			}
			yield return new WaitForSeconds(6000f);
		}
	}
	
	public void Show () {
		Debug.Log (count + " " + rate + " " + initialized);
		if (!initialized)
			return;
		count++;
		
		
		// With rate 5, calls one to four return early and the fifth call shows an ad and resets
		// count to 0.
		if (count < rate)
			return;

		count = 0;
		
		// Clears the fallback state that ChooseNetwork uses for a new ad attempt.
		tried.Clear();
		tries = 0;
		Debug.Log("showing ad");
		Heyzap.HZInterstitialAd.Show();
	}
	
	/// <summary>
	/// On the first call, backups is false and the pick is from all primary networks; later calls
	/// skip backups already in tried. Repeated names act as weights: applovin listed three times is
	/// three times as likely.
	/// </summary>
	public void ChooseNetwork (bool backups) {
		List<string> tmpNetworks = new List<string>();
		if (!backups) {
			for (int index = 0; index < networks.Count; index++) {
				tmpNetworks.Add(networks[index]);
			}
		} else {
			for (int index = 0; index < this.backups.Count; index++) {
				if (!tried.Contains(this.backups[index]))
					tmpNetworks.Add(this.backups[index]);
			}
		}
		
		if (tmpNetworks.Count == 0)
			return;
		
		string network = tmpNetworks[UnityEngine.Random.Range(0, tmpNetworks.Count)];
		
		if (connectors.ContainsKey(network)) {
			if (connectors[network] != null) {
				
				if (connectors[network].CanShow) {
					CrossPromoVeldabex.blocked = true;
					
					Debug.Log("showing " + network);
					connectors[network].Show();
					return;
				} else {
					tried.Add(network);
					
					Debug.Log("can't show " + network);
				}
			}
		} else {
			tried.Add(network);
		}
		// Retries are capped at 10 in total, and the recursion also stops once no untried backup
		// remains.
		tries++;
		if (tries < 10)
			ChooseNetwork(true);
	}
	
	/// <summary>
	/// Expects exactly three lines: the rate, a comma list of networks, then a comma list of
	/// backups. The default string gives rate 5, networks [inmobi], and backups with applovin three
	/// times, unityads and chartboost; adcolony is dropped as unknown.
	/// </summary>
	public void GetNetworks (string s) {
		int rate = 5;
		
		string[] lines = s.Replace("\r", string.Empty).Split('\n');
		
		if (lines.Length != 3)
			return;
		
		if (!int.TryParse(lines[0], out rate))
			return;
		
		// get networks
		string[] networkStrings = lines[1].Split(',');
		List<string> networks = new List<string>();
		for (int index = 0; index < networkStrings.Length; index++) {
			networkStrings[index] = networkStrings[index].ToLower();
			// "unity" is accepted as an alias.
			if (networkStrings[index] == "unity")
				networkStrings[index] = "unityads";
			if (ValidateNetwork(networkStrings[index])) {
				networks.Add(networkStrings[index]);
			}
		}
		
		// get backup
		string[] backupsStrings = lines[2].Split(',');
		List<string> backups = new List<string>();
		for (int index = 0; index < backupsStrings.Length; index++) {
			backupsStrings[index] = backupsStrings[index].ToLower();
			if (backupsStrings[index] == "unity")
				backupsStrings[index] = "unityads";
			if (ValidateNetwork(backupsStrings[index])) {
				backups.Add(backupsStrings[index]);
			}
		}
		
		// A config with no valid backup is rejected whole; if it has no valid network, the backups
		// are used as networks.
		if (backups.Count == 0)
			return;
		
		if (networks.Count == 0) {
			for (int index = 0; index < backups.Count; index++) {
				networks.Add(backups[index]);
			}
		}
		
		this.rate = rate;
		this.networks = networks;
		this.backups = backups;
		// Only a config that passed every check is saved.
		PlayerPrefs.SetString("ad_networks_mediation", s);
	}
	
	public bool ValidateNetwork (string s) {
		return connectors.ContainsKey(s);
	}
}
