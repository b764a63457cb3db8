public interface IPoolListener
{
    /// <summary>
    /// Called when a pooled object is handed out again, to clear the state of its last use.
    /// </summary>
    void OnReset();
}
