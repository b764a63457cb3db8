// Stands in for DOTween's Tween: the base of tweeners and sequences (clock, delay, loops, callbacks and controls).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Time is kept as one position over all loops (0 .. duration * loops). A tween plays as soon as it
    /// is made, from the next tick of its update type; a nested tween (inside a Sequence) is driven by its
    /// parent only, and its own controls do nothing.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onRewind;

        internal TweenCallback _onStart;
        internal TweenCallback _onUpdate;
        internal TweenCallback _onKill;
        /// <summary>DOVirtual.DelayedCall's call, kept apart from onComplete so callers may still set that.</summary>
        internal TweenCallback _onDelayedCall;

        internal object _target;
        internal Sequence _parent;
        internal float _duration;
        internal int _loops = 1;
        internal LoopType _loopType = LoopType.Restart;
        internal float _delay;
        internal Ease _ease = Ease.OutQuad;
        internal AnimationCurve _easeCurve;
        internal bool _autoKill = true;
        internal UpdateType _updateType = UpdateType.Normal;
        internal bool _isIndependentUpdate;
        internal bool _active = true;
        internal bool _startupDone;

        private float _elapsed;
        private float _elapsedDelay;
        private bool _delayComplete;
        private bool _isPlaying = true;
        internal bool _isBackwards;
        private bool _isComplete;
        private bool _playedOnce;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration => _loops < 0 ? float.PositiveInfinity : _duration * _loops;

        internal bool TargetDestroyed => _target is UnityEngine.Object o && o == null;

        /// <summary>Settings that shape the timeline (loops, delay) no longer change once it started or was nested.</summary>
        internal bool Locked => _startupDone || _parent != null;

        public void Kill(bool complete = false)
        {
            if (!_active || _parent != null)
            {
                return;
            }
            if (complete)
            {
                DoComplete();
            }
            KillInternal();
        }

        internal void DoComplete()
        {
            if (!_active || _parent != null || _loops < 0)
            {
                return;
            }
            _delayComplete = true;
            MoveTo(FullDuration, true, false);
        }

        internal void DoPause()
        {
            if (_active && _parent == null)
            {
                _isPlaying = false;
            }
        }

        internal void DoPlay()
        {
            if (_active && _parent == null && (_isBackwards ? _elapsed > 0f || _isComplete : !_isComplete))
            {
                _isPlaying = true;
            }
        }

        public void PlayForward()
        {
            if (_active && _parent == null)
            {
                _isBackwards = false;
                DoPlay();
            }
        }

        public void PlayBackwards()
        {
            if (_active && _parent == null)
            {
                _isBackwards = true;
                DoPlay();
            }
        }

        /// <summary>Goes back to the start (firing onRewind if it had moved) and plays forward again.</summary>
        internal void DoRestart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!_active || _parent != null)
            {
                return;
            }
            _isBackwards = false;
            if (changeDelayTo >= 0f && this is Tweener)
            {
                _delay = changeDelayTo;
            }
            _isPlaying = false;
            _elapsedDelay = includeDelay ? 0f : _delay;
            _delayComplete = !includeDelay;
            if (_elapsed > 0f || _isComplete || !_startupDone)
            {
                MoveTo(0f, false, false);
            }
            if (_active)
            {
                _isPlaying = true;
            }
        }

        /// <summary>Jumps to a time (loops included) and plays from there or stays paused.</summary>
        public void Goto(float to, bool andPlay = false)
        {
            if (!_active || _parent != null)
            {
                return;
            }
            _delayComplete = true;
            _isPlaying = andPlay;
            MoveTo(to, to >= _elapsed, false);
            if (_active && _isPlaying && !_isBackwards && _isComplete)
            {
                _isPlaying = false;
            }
        }

        public bool IsPlaying()
        {
            return _active && _isPlaying;
        }

        public bool IsComplete()
        {
            return _isComplete;
        }

        public float Duration(bool includeLoops = true)
        {
            return includeLoops ? FullDuration : _duration;
        }

        public float Elapsed(bool includeLoops = true)
        {
            if (includeLoops || _duration <= 0f)
            {
                return _elapsed;
            }
            if (_isComplete)
            {
                return _duration;
            }
            return _elapsed - (float)Math.Floor(_elapsed / _duration) * _duration;
        }

        /// <summary>One frame of the update loop for a tween that is not nested.</summary>
        internal void Tick(float deltaTime)
        {
            if (!_active || !_isPlaying)
            {
                return;
            }
            if (TargetDestroyed)
            {
                KillInternal();
                return;
            }
            if (!_delayComplete)
            {
                _elapsedDelay += deltaTime;
                if (_elapsedDelay < _delay)
                {
                    return;
                }
                deltaTime = _elapsedDelay - _delay;
                _delayComplete = true;
            }
            MoveTo(_isBackwards ? _elapsed - deltaTime : _elapsed + deltaTime, !_isBackwards, true);
        }

        /// <summary>
        /// Moves to a time (clamped) and applies it. isUpdate is true when the clock moves it forward in play
        /// (onStart and a sequence's own callbacks fire then); onUpdate, onRewind and onComplete fire
        /// on any move that changes the state, as in DOTween.
        /// </summary>
        internal void MoveTo(float to, bool forward, bool isUpdate)
        {
            float full = FullDuration;
            if (to < 0f)
            {
                to = 0f;
            }
            else if (to > full)
            {
                to = full;
            }
            bool willComplete = _loops >= 0 && to >= full && (full > 0f || forward);

            bool first = !_startupDone;
            if (first)
            {
                _startupDone = true;
                Startup();
            }
            if (isUpdate && !_playedOnce)
            {
                _playedOnce = true;
                if (!Invoke(_onStart))
                {
                    return;
                }
            }
            if (!first && to == _elapsed && willComplete == _isComplete)
            {
                return;
            }

            float previous = _elapsed;
            bool wasComplete = _isComplete;
            bool wasRewound = previous <= 0f && !wasComplete;
            _elapsed = to;
            _isComplete = willComplete;
            if (_isPlaying && (_isBackwards ? to <= 0f : willComplete))
            {
                _isPlaying = false;
            }

            ApplyTime(to, isUpdate);
            if (!_active || !Invoke(_onUpdate))
            {
                return;
            }
            if (to <= 0f && !willComplete && !wasRewound && !Invoke(onRewind))
            {
                return;
            }
            if (willComplete && !wasComplete)
            {
                if (!Invoke(_onDelayedCall) || !Invoke(onComplete))
                {
                    return;
                }
                if (_parent == null && _autoKill && _isComplete)
                {
                    KillInternal();
                }
            }
        }

        /// <summary>The eased progress (0..1) of the loop that the given time falls in.</summary>
        internal float Fraction(float time, out int loop)
        {
            float local;
            if (_isComplete)
            {
                loop = Math.Max(_loops - 1, 0);
                local = 1f;
            }
            else if (_duration <= 0f)
            {
                loop = 0;
                local = 0f;
            }
            else
            {
                loop = (int)Math.Floor(time / _duration);
                local = (time - loop * _duration) / _duration;
            }
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                local = 1f - local;
            }
            return Eases.Evaluate(_ease, _easeCurve, local);
        }

        internal void KillInternal()
        {
            if (!_active)
            {
                return;
            }
            _active = false;
            _isPlaying = false;
            OnKilled();
            Invoke(_onKill);
        }

        /// <summary>Calls a callback as DOTween's safe mode does: an exception is logged, not thrown into the frame loop.</summary>
        internal bool Invoke(TweenCallback callback)
        {
            if (callback != null)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.Log("DOTween: an error inside a tween callback was caught: " + e);
                }
            }
            return _active;
        }

        /// <summary>Reads the start values (first move after the delay).</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Sets what the tween drives for the time just moved to.</summary>
        internal abstract void ApplyTime(float to, bool isUpdate);

        internal virtual void OnKilled()
        {
        }
    }

    /// <summary>
    /// As in DOTween, Complete is an extension that takes a null tween without throwing (a caller may
    /// complete the tween a method returned, which can be null).
    /// </summary>
    public static class TweenControlExtensions
    {
        public static void Complete(this Tween t)
        {
            if (t != null)
            {
                t.DoComplete();
            }
        }

        /// <summary>As in DOTween, a null tween is skipped (ShopSelectCharacter rewinds its pulse before making it).</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t != null)
            {
                t.DoRestart(includeDelay, changeDelayTo);
            }
        }
    }
}
