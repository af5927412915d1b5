// Stand-in for Unity's WaitForSeconds, WaitForEndOfFrame and WaitUntil (see README): read by the engine's coroutine scheduler.
using System;

namespace UnityEngine
{
    /// <summary>Waits that many seconds of scaled simulated time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the frame, after the Updates and the other coroutines.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }
}
