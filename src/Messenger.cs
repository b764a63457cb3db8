using System;
using System.Collections.Generic;

/// <summary>
/// Static event hub keyed by EventID. Each event id keeps one listener list per signature, so
/// Broadcast&lt;int&gt; reaches only the Callback&lt;int&gt; listeners of that id. A listener added with
/// permanent true survives Clear, which runs when a scene unloads.
/// </summary>
public static class Messenger
{
    private struct Listener
    {
        public Delegate Handler;
        public bool Permanent;
    }

    private static readonly Dictionary<(EventID, Type), List<Listener>> _listeners =
        new Dictionary<(EventID, Type), List<Listener>>();

    #region AddListener

    public static void AddListener(EventID eventID, Callback handler, bool permanent = false)
    {
        Add(eventID, handler, permanent);
    }

    public static void AddListener<T>(EventID eventID, Callback<T> handler, bool permanent = false)
    {
        Add(eventID, handler, permanent);
    }

    public static void AddListener<T1, T2>(EventID eventID, Callback<T1, T2> handler, bool permanent = false)
    {
        Add(eventID, handler, permanent);
    }

    public static void AddListener<T1, T2, T3>(EventID eventID, Callback<T1, T2, T3> handler, bool permanent = false)
    {
        Add(eventID, handler, permanent);
    }

    #endregion

    #region RemoveListener

    /// <summary>
    /// Removes the handler whether it was added as permanent or not; permanent is accepted to
    /// mirror AddListener. Removing a handler that is not registered does nothing.
    /// </summary>
    public static void RemoveListener(EventID eventID, Callback handler, bool permanent = false)
    {
        Remove(eventID, handler);
    }

    public static void RemoveListener<T>(EventID eventID, Callback<T> handler, bool permanent = false)
    {
        Remove(eventID, handler);
    }

    public static void RemoveListener<T1, T2>(EventID eventID, Callback<T1, T2> handler, bool permanent = false)
    {
        Remove(eventID, handler);
    }

    public static void RemoveListener<T1, T2, T3>(EventID eventID, Callback<T1, T2, T3> handler, bool permanent = false)
    {
        Remove(eventID, handler);
    }

    #endregion

    #region Broadcast

    /// <summary>
    /// Calls the listeners registered when the broadcast starts, in the order they were added.
    /// A listener may add or remove listeners (itself included) while being called; that changes
    /// the next broadcast, not this one.
    /// </summary>
    public static void Broadcast(EventID eventID)
    {
        Delegate[] handlers = Snapshot(eventID, typeof(Callback));
        for (int i = 0; i < handlers.Length; i++)
        {
            ((Callback)handlers[i])();
        }
    }

    public static void Broadcast<T>(EventID eventID, T arg)
    {
        Delegate[] handlers = Snapshot(eventID, typeof(Callback<T>));
        for (int i = 0; i < handlers.Length; i++)
        {
            ((Callback<T>)handlers[i])(arg);
        }
    }

    public static void Broadcast<T1, T2>(EventID eventID, T1 arg1, T2 arg2)
    {
        Delegate[] handlers = Snapshot(eventID, typeof(Callback<T1, T2>));
        for (int i = 0; i < handlers.Length; i++)
        {
            ((Callback<T1, T2>)handlers[i])(arg1, arg2);
        }
    }

    public static void Broadcast<T1, T2, T3>(EventID eventID, T1 arg1, T2 arg2, T3 arg3)
    {
        Delegate[] handlers = Snapshot(eventID, typeof(Callback<T1, T2, T3>));
        for (int i = 0; i < handlers.Length; i++)
        {
            ((Callback<T1, T2, T3>)handlers[i])(arg1, arg2, arg3);
        }
    }

    #endregion

    /// <summary>
    /// Drops every listener that was not added as permanent.
    /// </summary>
    public static void Clear()
    {
        foreach (List<Listener> list in _listeners.Values)
        {
            list.RemoveAll(listener => !listener.Permanent);
        }
    }

    private static void Add(EventID eventID, Delegate handler, bool permanent)
    {
        (EventID, Type) key = (eventID, handler.GetType());
        List<Listener> list;
        if (!_listeners.TryGetValue(key, out list))
        {
            list = new List<Listener>();
            _listeners.Add(key, list);
        }

        list.Add(new Listener { Handler = handler, Permanent = permanent });
    }

    /// <summary>
    /// Removes the most recently added registration of the handler, as Delegate.Remove does.
    /// </summary>
    private static void Remove(EventID eventID, Delegate handler)
    {
        List<Listener> list;
        if (!_listeners.TryGetValue((eventID, handler.GetType()), out list))
        {
            return;
        }

        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].Handler.Equals(handler))
            {
                list.RemoveAt(i);
                return;
            }
        }
    }

    private static Delegate[] Snapshot(EventID eventID, Type signature)
    {
        List<Listener> list;
        if (!_listeners.TryGetValue((eventID, signature), out list) || list.Count == 0)
        {
            return Array.Empty<Delegate>();
        }

        Delegate[] handlers = new Delegate[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            handlers[i] = list[i].Handler;
        }
        return handlers;
    }
}
