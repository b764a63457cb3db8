// Stands in for DOTween's Sequence: tweens and callbacks placed on one timeline that plays, loops and eases as one tween.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    /// <summary>
    /// A nested tween starts at its insertion time plus its own delay and lasts all its loops (an endless
    /// one counts once). Callbacks fire when the timeline passes their time while playing forward (also
    /// in the backward half of a yoyo loop), not on Goto, Complete or PlayBackwards; callbacks at time 0
    /// fire on the first forward move after each start or rewind.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Position;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private List<Item> _items = new List<Item>();
        private float _lastInsert;
        private float _position;
        private int _loop;
        private bool _startPending = true;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return AddTween(_duration, t);
        }

        public Sequence Join(Tween t)
        {
            return AddTween(_lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return AddTween(atPosition, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(_duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (callback != null && !Locked)
            {
                _items.Add(new Item { Position = atPosition, Callback = callback });
                _duration = System.Math.Max(_duration, atPosition);
            }
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (!Locked)
            {
                _lastInsert = _duration;
                _duration += interval;
            }
            return this;
        }

        private Sequence AddTween(float atPosition, Tween t)
        {
            // As DOTween: nothing is added once this sequence has started, nor a tween that is killed,
            // already nested or this sequence itself.
            if (Locked || t == null || !t._active || t._parent != null || t == this)
            {
                return this;
            }
            _lastInsert = atPosition;
            t._parent = this;
            if (t._loops < 0)
            {
                t._loops = 1;
            }
            float start = atPosition + t._delay;
            t._delay = 0f;
            _items.Add(new Item { Position = start, Tween = t });
            _duration = System.Math.Max(_duration, start + t.FullDuration);
            return this;
        }

        internal override void Startup()
        {
            _items = _items.OrderBy(i => i.Position).ToList();
        }

        internal override void ApplyTime(float to, bool isUpdate)
        {
            bool fire = isUpdate && !_isBackwards;
            int loop;
            float position = Fraction(to, out loop) * _duration;
            if (fire)
            {
                // Plays through every loop boundary crossed, so callbacks and nested tweens see each loop.
                while (_loop != loop && _active)
                {
                    bool mirrored = _loopType == LoopType.Yoyo && _loop % 2 == 1;
                    if (loop > _loop)
                    {
                        RunTo(mirrored ? 0f : _duration, true);
                        _loop++;
                        if (_loopType != LoopType.Yoyo)
                        {
                            RunTo(0f, false);
                        }
                    }
                    else
                    {
                        RunTo(mirrored ? _duration : 0f, true);
                        _loop--;
                        if (_loopType != LoopType.Yoyo)
                        {
                            RunTo(_duration, false);
                        }
                    }
                }
                if (!_active)
                {
                    return;
                }
            }
            _loop = loop;
            RunTo(position, fire);
        }

        private void RunTo(float to, bool fire)
        {
            float from = _position;
            _position = to;
            bool forward = to >= from;
            bool startPending = _startPending;
            if (forward && (fire || to > 0f))
            {
                _startPending = false;
            }

            for (int n = 0; n < _items.Count; n++)
            {
                Item item = _items[forward ? n : _items.Count - 1 - n];
                if (item.Callback != null)
                {
                    bool crossed = forward
                        ? (item.Position > from && item.Position <= to) || (item.Position <= 0f && startPending)
                        : item.Position >= to && item.Position < from;
                    if (fire && crossed && !Invoke(item.Callback))
                    {
                        return;
                    }
                    continue;
                }

                Tween t = item.Tween;
                if (!t._active || item.Position > (forward ? to : from))
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    // DOTween's default for a nested tween that fails: drop it and keep the sequence.
                    t.KillInternal();
                    continue;
                }
                t.MoveTo(System.Math.Min(to - item.Position, t.FullDuration), forward, fire);
                if (!_active)
                {
                    return;
                }
            }

            if (!forward && to <= 0f && !fire)
            {
                _startPending = true;
            }
        }

        internal override void OnKilled()
        {
            foreach (Item item in _items)
            {
                if (item.Tween != null)
                {
                    item.Tween.KillInternal();
                }
            }
        }
    }
}
