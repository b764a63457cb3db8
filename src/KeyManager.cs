using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dispatches the Back key (Escape) to the listener added last, so the top popup or screen
/// handles it and the ones below do not. Update is pumped once a frame by Manager.
/// </summary>
public static class KeyManager
{
    private static readonly List<IKeyEventListener> _listeners = new List<IKeyEventListener>();

    /// <summary>
    /// True only while a listener's OnUpdateKey runs for a Back press.
    /// </summary>
    public static bool BackPressed { get; private set; }

    /// <summary>
    /// Puts the listener on top; adding one that is already registered moves it to the top.
    /// </summary>
    public static void AddListener(IKeyEventListener listener)
    {
        _listeners.Remove(listener);
        _listeners.Add(listener);
    }

    public static void RemoveListener(IKeyEventListener listener)
    {
        _listeners.Remove(listener);
    }

    public static void Update()
    {
        if (_listeners.Count == 0 || !Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        IKeyEventListener top = _listeners[_listeners.Count - 1];
        BackPressed = true;
        try
        {
            top.OnUpdateKey();
        }
        finally
        {
            BackPressed = false;
        }
    }
}
