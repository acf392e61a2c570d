/*
 * An IConnector that reports CanShow from its loaded flag; Show clears that flag.
 */
using UnityEngine;

public class InMobiConnector : IConnector {
	public InMobiConnector () {}
	
	private bool loaded = false, error = false;
	
	public bool CanShow {
		get {
			// An error is cleared whenever it is seen without a loaded ad.
			if (error && !loaded)
				error = false;
			return loaded;
		}
	}
	
	public void Initialize () {
	}
	
	public void Show () {
		loaded = false;
	}
}
