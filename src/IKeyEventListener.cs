/// <summary>
/// Receives the device Back key through KeyManager; only the most recently added listener is
/// called, with KeyManager.BackPressed true.
/// </summary>
public interface IKeyEventListener
{
    void OnUpdateKey();
}
