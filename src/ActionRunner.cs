using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Added by GameObject.PlayAction: updates the object's actions every frame with the frame's game
/// time (or real time for actions played with ignoreTimeScale) and calls each one's callback when
/// it finishes. The actions stop with StopAll, while the object is inactive, and with the object.
/// </summary>
public class ActionRunner : MonoBehaviour
{
    private class Entry
    {
        public BaseAction Action;
        public Action Callback;
        public bool IgnoreTimeScale;
    }

    private readonly List<Entry> _entries = new List<Entry>();
    private readonly List<Entry> _running = new List<Entry>();

    public void Run(BaseAction action, Action callback, bool ignoreTimeScale)
    {
        _entries.Add(new Entry { Action = action, Callback = callback, IgnoreTimeScale = ignoreTimeScale });
    }

    public void StopAll()
    {
        _entries.Clear();
    }

    private void Update()
    {
        if (_entries.Count == 0)
        {
            return;
        }

        // A callback may play or stop actions, so this frame works on a copy.
        _running.Clear();
        _running.AddRange(_entries);
        for (int i = 0; i < _running.Count; i++)
        {
            Entry entry = _running[i];
            if (!_entries.Contains(entry))
            {
                continue;
            }

            float deltaTime = entry.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (entry.Action.Update(deltaTime))
            {
                _entries.Remove(entry);
                if (entry.Callback != null)
                {
                    entry.Callback();
                }
            }
        }
        _running.Clear();
    }
}
