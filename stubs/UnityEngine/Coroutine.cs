// Stand-in for Unity's Coroutine (see README): a running routine of a MonoBehaviour; the scheduler that resumes routines each frame lives here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Start runs a routine at once up to its first yield, and Engine.RunFrame later resumes it
    /// through ResumeWaiting and ResumeEndOfFrame. Step records what the routine waits on and goes
    /// straight past waits that are already over. When a routine ends, Finish resumes at once any
    /// routine that was waiting on it. A yielded IEnumerator runs as a child routine that Stop ends
    /// along with its parent.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Custom,
            Instruction,
        }

        /// <summary>Running routines, in start order.</summary>
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;

        /// <summary>Set for a nested IEnumerator run on behalf of this parent routine: stopped with it.</summary>
        private readonly Coroutine _parent;

        private readonly List<Coroutine> _waiters = new List<Coroutine>();
        private bool _done;
        private Wait _wait;
        private int _yieldFrame;
        private double _until;
        private object _waitOn;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            _owner = owner;
            _routine = routine;
            _parent = parent;
        }

        protected internal override bool KeepWaiting => !_done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            Coroutine coroutine = new Coroutine(owner, routine, parent);
            _running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in _running.ToArray())
            {
                if (coroutine._owner == owner && coroutine._routine == routine && coroutine._parent == null)
                {
                    coroutine.Stop();
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _running.ToArray())
            {
                if (ReferenceEquals(coroutine._owner, owner))
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>Ends the routine; whoever waits on it goes on at its next check.</summary>
        internal void Stop()
        {
            if (_done)
            {
                return;
            }
            _done = true;
            _running.Remove(this);
            foreach (Coroutine child in _running.ToArray())
            {
                if (child._parent == this)
                {
                    child.Stop();
                }
            }
        }

        internal static void Clear() => _running.Clear();

        /// <summary>Frame phase after Update: resumes the routines whose wait is over.</summary>
        internal static void ResumeWaiting()
        {
            foreach (Coroutine coroutine in _running.ToArray())
            {
                if (!coroutine._done && coroutine.IsReady())
                {
                    coroutine.Step();
                }
            }
        }

        /// <summary>Frame phase at the end of the frame: resumes the routines waiting for it.</summary>
        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine coroutine in _running.ToArray())
            {
                if (!coroutine._done && coroutine._wait == Wait.EndOfFrame)
                {
                    coroutine.Step();
                }
            }
        }

        private bool IsReady()
        {
            // Only waits on routines and custom instructions may end in the same frame as the
            // yield; the others need the frame count to have moved past _yieldFrame.
            bool laterFrame = _yieldFrame < Engine.FrameCount;
            try
            {
                switch (_wait)
                {
                    case Wait.NextFrame:
                        return laterFrame;
                    case Wait.Seconds:
                        return laterFrame && Time.PreciseTime >= _until - 1e-6;
                    case Wait.Routine:
                        return ((Coroutine)_waitOn)._done;
                    case Wait.Custom:
                        return !((CustomYieldInstruction)_waitOn).keepWaiting;
                    case Wait.Instruction:
                        return laterFrame && !((YieldInstruction)_waitOn).KeepWaiting;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish();
                return false;
            }
        }

        /// <summary>Runs the routine up to its next wait (continuing at once past waits that are already over).</summary>
        private void Step()
        {
            while (!_done)
            {
                object current;
                try
                {
                    if (!_routine.MoveNext())
                    {
                        Finish();
                        return;
                    }
                    current = _routine.Current;
                    _yieldFrame = Engine.FrameCount;
                    _waitOn = current;
                    switch (current)
                    {
                        case WaitForSeconds seconds:
                            _wait = Wait.Seconds;
                            _until = Time.PreciseTime + seconds.Seconds;
                            return;
                        case WaitForEndOfFrame _:
                            _wait = Wait.EndOfFrame;
                            return;
                        case Coroutine other:
                            if (other._done)
                            {
                                continue;
                            }
                            _wait = Wait.Routine;
                            other._waiters.Add(this);
                            return;
                        case CustomYieldInstruction custom:
                            if (!custom.keepWaiting)
                            {
                                continue;
                            }
                            _wait = Wait.Custom;
                            return;
                        case IEnumerator nested:
                            Coroutine child = Start(_owner, nested, this);
                            if (child._done)
                            {
                                continue;
                            }
                            _waitOn = child;
                            _wait = Wait.Routine;
                            child._waiters.Add(this);
                            return;
                        case YieldInstruction _:
                            _wait = Wait.Instruction;
                            return;
                        default:
                            _wait = Wait.NextFrame;
                            return;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
            }
        }

        /// <summary>The routine ended: the routines waiting on it go on at once.</summary>
        private void Finish()
        {
            if (_done)
            {
                return;
            }
            _done = true;
            _running.Remove(this);
            foreach (Coroutine waiter in _waiters)
            {
                if (!waiter._done && waiter._wait == Wait.Routine && waiter._waitOn == this)
                {
                    waiter.Step();
                }
            }
            _waiters.Clear();
        }
    }
}
