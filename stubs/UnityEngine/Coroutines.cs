// Stand-in for UnityEngine's coroutines: Coroutine, YieldInstruction and the Wait* instructions, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        /// <summary>Waits that many seconds of scaled time.</summary>
        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Routine,
            Operation
        }

        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> _waiters = new List<Coroutine>();
        internal bool _done;
        internal Wait _wait;
        internal int _serial;
        internal int _yieldFrame;
        internal double _resumeTime;
        internal Coroutine _waitingFor;
        internal AsyncOperation _operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    /// <summary>The running coroutines and the frame phases that resume them.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            owner._coroutines.Add(coroutine);
            s_running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine._done)
            {
                return;
            }
            coroutine._done = true;
            coroutine._owner._coroutines.Remove(coroutine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in owner._coroutines.ToArray())
            {
                Stop(coroutine);
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in s_running)
            {
                coroutine._done = true;
            }
            s_running.Clear();
        }

        /// <summary>Resumes those waiting on null, WaitForSeconds or an async operation (after Update).</summary>
        internal static void RunUpdatePhase()
        {
            Resume(c =>
                (c._wait == Coroutine.Wait.NextFrame && Time.frameCount > c._yieldFrame)
                || (c._wait == Coroutine.Wait.Seconds && Time.frameCount > c._yieldFrame && Time.s_time >= c._resumeTime)
                || (c._wait == Coroutine.Wait.Operation && c._operation.isDone));
        }

        internal static void RunFixedPhase() => Resume(c => c._wait == Coroutine.Wait.FixedUpdate);

        internal static void RunEndOfFramePhase() => Resume(c => c._wait == Coroutine.Wait.EndOfFrame);

        private static void Resume(Predicate<Coroutine> due)
        {
            s_running.RemoveAll(c => c._done);
            List<(Coroutine, int)> ready = new List<(Coroutine, int)>();
            foreach (Coroutine c in s_running)
            {
                if (due(c))
                {
                    ready.Add((c, c._serial));
                }
            }
            foreach ((Coroutine c, int serial) in ready)
            {
                if (!c._done && c._serial == serial)
                {
                    Advance(c);
                }
            }
        }

        /// <summary>Steps the coroutine until it yields something to wait for, or ends.</summary>
        private static void Advance(Coroutine c)
        {
            c._serial++;
            c._wait = Coroutine.Wait.None;
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Messages.Report(e);
                    Finish(c);
                    return;
                }
                if (c._done)
                {
                    return;
                }
                if (!moved)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case null:
                        Wait(c, Coroutine.Wait.NextFrame);
                        return;
                    case WaitForSeconds seconds:
                        Wait(c, Coroutine.Wait.Seconds);
                        c._resumeTime = Time.s_time + seconds._seconds;
                        return;
                    case WaitForFixedUpdate _:
                        Wait(c, Coroutine.Wait.FixedUpdate);
                        return;
                    case WaitForEndOfFrame _:
                        Wait(c, Coroutine.Wait.EndOfFrame);
                        return;
                    case Coroutine other:
                        if (other._done)
                        {
                            continue;
                        }
                        Wait(c, Coroutine.Wait.Routine);
                        c._waitingFor = other;
                        other._waiters.Add(c);
                        return;
                    case IEnumerator nested:
                        c._stack.Push(nested);
                        continue;
                    case AsyncOperation operation:
                        if (operation.isDone)
                        {
                            continue;
                        }
                        Wait(c, Coroutine.Wait.Operation);
                        c._operation = operation;
                        return;
                    default:
                        Wait(c, Coroutine.Wait.NextFrame);
                        return;
                }
            }
        }

        private static void Wait(Coroutine c, Coroutine.Wait wait)
        {
            c._wait = wait;
            c._yieldFrame = Time.frameCount;
        }

        /// <summary>Ends the coroutine; those waiting on it go on at once.</summary>
        private static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine waiter in c._waiters.ToArray())
            {
                if (!waiter._done && waiter._wait == Coroutine.Wait.Routine && waiter._waitingFor == c)
                {
                    waiter._waitingFor = null;
                    Advance(waiter);
                }
            }
            c._waiters.Clear();
        }
    }
}
