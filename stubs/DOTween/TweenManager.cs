// Part of the DOTween stand-in (DG.Tweening): keeps the running tweens and advances them on every engine frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        // Differences below this are float rounding of the summed frame steps.
        private const float TimeTolerance = 1e-5f;

        private static readonly List<Tween> _tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.Updating += Update;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static int KillByTarget(object target, bool complete)
        {
            int killed = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.IsActive && ReferenceEquals(tween.Target, target))
                {
                    tween.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.IsActive || !tween.IsPlaying)
                {
                    continue;
                }
                if (tween.TargetDestroyed)
                {
                    tween.Kill(false);
                    continue;
                }
                tween.Elapsed += deltaTime;
                float full = tween.FullDuration;
                if (tween.Elapsed + TimeTolerance >= full)
                {
                    tween.Elapsed = full;
                }
                tween.Goto(tween.Elapsed);
                // OnComplete may have restarted it; otherwise a finished tween goes away.
                if (tween.IsActive && tween.Elapsed >= full)
                {
                    tween.Kill(false);
                }
            }
        }
    }
}
