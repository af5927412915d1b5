// Stand-in for DOTween's Tweener (DG.Tweening): a tween of one value of one target, made by the DO* shortcuts.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object _target;
        private readonly Action _startup;
        private readonly Action<float> _apply;

        /// <param name="startup">Reads the start value when the tween starts (after its delay).</param>
        /// <param name="apply">Sets the value for a factor: 0 = start, 1 = end, 1 + e = e into the second loop of an incremental tween.</param>
        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            _target = target;
            Duration = duration;
            _startup = startup;
            _apply = apply;
        }

        internal override object Target
        {
            get { return _target; }
        }

        internal override bool TargetDestroyed
        {
            get { return _target == null; }
        }

        internal override void Startup()
        {
            _startup();
        }

        internal override void Apply(int loop, float progress)
        {
            float offset = LoopType == LoopType.Incremental ? loop : 0;
            _apply(offset + EaseCurves.Evaluate(Ease, progress));
        }
    }
}
