public class CrossPromoVeldabex : BaseClass {
	public static CrossPromoVeldabex instance;
	public static bool blocked = false;
	public bool visible = false;
	
	void Awake () {
		instance = this;
	}
}
