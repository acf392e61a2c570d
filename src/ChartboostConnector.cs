/*
 * An IConnector whose CanShow always returns false and whose Initialize and Show do nothing.
 */
using UnityEngine;

public class ChartboostConnector : IConnector {
	public ChartboostConnector () {}
	public bool CanShow {
		get {
			return false;
		}
	}
	
	public void Initialize () {
	}
	
	public void Show () {
	}
}
