// Stand-in for UnityEngine.MonoBehaviour: the base of scripts, which get engine messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _live;
        internal bool _started;
        internal bool _startQueued;
        internal Action _update;
        internal Action _fixedUpdate;
        internal Action _lateUpdate;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine at once up to its first yield, then resumes it as the yielded value asks.
        /// Fails (null) when the object is inactive, as in the engine.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        /// <summary>Calls the method of that name after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.ScheduleInvoke(this, methodName, time);

        public void CancelInvoke() => Engine.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }
}
