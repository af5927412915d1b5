// Part of the DOTween stand-in (DG.Tweening): what WaitForCompletion returns; a coroutine waits on it while the tween runs.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenCompletionWait : YieldInstruction
    {
        private readonly Tween _tween;

        internal TweenCompletionWait(Tween tween)
        {
            _tween = tween;
        }

        protected override bool KeepWaiting
        {
            get { return _tween.IsActive && !_tween.IsComplete; }
        }
    }
}
