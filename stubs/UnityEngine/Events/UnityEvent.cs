// Stands in for Unity's UnityEngine.Events.UnityEventBase, UnityEvent and UnityEvent<T0>: listener lists that Invoke calls in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Runtime listeners are not serialized, so a cloned object starts with none, as in the engine.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> _listeners;

        private List<UnityAction> Listeners => _listeners ?? (_listeners = new List<UnityAction>());

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Listeners.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        /// <summary>
        /// Calls the listeners added before the call; a listener may add or remove listeners meanwhile.
        /// </summary>
        public void Invoke()
        {
            foreach (var listener in Listeners.ToArray())
            {
                listener?.Invoke();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> _listeners;

        private List<UnityAction<T0>> Listeners => _listeners ?? (_listeners = new List<UnityAction<T0>>());

        public void AddListener(UnityAction<T0> call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Listeners.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in Listeners.ToArray())
            {
                listener?.Invoke(arg0);
            }
        }
    }
}
