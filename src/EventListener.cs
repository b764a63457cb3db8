/// <summary>
/// Handle of one Messenger subscription. Add replaces what the handle held before, Remove
/// unsubscribes and clears the handle; removing an empty handle does nothing.
/// </summary>
public class EventListener
{
    private readonly Callback _unsubscribe;

    private EventListener(Callback unsubscribe)
    {
        _unsubscribe = unsubscribe;
    }

    public static void Add<T>(ref EventListener listener, EventID eventID, Callback<T> callback)
    {
        Remove(ref listener);
        Messenger.AddListener<T>(eventID, callback);
        listener = new EventListener(() => Messenger.RemoveListener<T>(eventID, callback));
    }

    public static void Remove(ref EventListener listener)
    {
        if (listener == null)
        {
            return;
        }

        listener._unsubscribe();
        listener = null;
    }
}
