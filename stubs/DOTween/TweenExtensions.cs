// Stand-in for DOTween's TweenExtensions (DG.Tweening): controlling a tween once made (kill, pause, play, restart, wait).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>complete = true first jumps to the end and runs OnComplete; false stops where it is.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            // An extension method: a tween variable that was never set is simply ignored.
            if (t == null)
            {
                return;
            }
            t.Kill(complete);
        }

        public static void Pause(this Tween t)
        {
            if (t != null)
            {
                t.IsPlaying = false;
            }
        }

        public static void Play(this Tween t)
        {
            if (t != null)
            {
                t.IsPlaying = true;
            }
        }

        /// <summary>Back to the start (delay included) and playing again.</summary>
        public static void Restart(this Tween t)
        {
            t.Restart();
        }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletionWait(t);
        }
    }
}
