public interface IConnector {
	bool CanShow { get; }
	void Initialize ();
	void Show ();
}
