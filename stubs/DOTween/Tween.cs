// Stand-in for DOTween's Tween (DG.Tweening): the common part of tweeners and sequences, moved along by the engine's frames.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float Delay;
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType = LoopType.Restart;
        internal Ease Ease = Ease.OutQuad;
        internal TweenCallback OnCompleteCallback;

        /// <summary>False once killed.</summary>
        internal bool IsActive = true;
        internal bool IsPlaying = true;
        internal bool IsComplete;
        internal bool Started;

        /// <summary>Time played so far when the tween runs on its own (not inside a sequence).</summary>
        internal float Elapsed;

        /// <summary>Last time (delay included) the tween was set to; -1 before the first.</summary>
        internal float Position = -1f;

        /// <summary>The sequence this tween was appended to, if any.</summary>
        internal Sequence Owner;

        /// <summary>Delay plus every loop; infinite for endless loops.</summary>
        internal float FullDuration
        {
            get { return Loops < 0 ? float.PositiveInfinity : Delay + Duration * Loops; }
        }

        /// <summary>The object the tween animates (what DOKill matches), null for sequences.</summary>
        internal abstract object Target { get; }

        /// <summary>True when the animated object has been destroyed.</summary>
        internal abstract bool TargetDestroyed { get; }

        /// <summary>Reads the start values: called once, when the delay has run out.</summary>
        internal abstract void Startup();

        /// <summary>Shows the given loop at the given (linear, un-mirrored) progress.</summary>
        internal abstract void Apply(int loop, float progress);

        /// <summary>
        /// Sets the tween to a time (delay included), clamped to its full duration, and runs
        /// OnComplete when that time is the very end.
        /// </summary>
        internal void Goto(float time)
        {
            time = Math.Max(0f, Math.Min(time, FullDuration));
            Position = time;
            if (time < Delay)
            {
                IsComplete = false;
                if (Started)
                {
                    ApplyMirrored(0, 0f);
                }
                return;
            }
            if (!Started)
            {
                Started = true;
                Startup();
            }
            float t = time - Delay;
            int loop;
            float progress;
            if (Duration <= 0f)
            {
                loop = Loops > 0 ? Loops - 1 : 0;
                progress = 1f;
            }
            else
            {
                loop = (int)Math.Floor(t / Duration);
                progress = t / Duration - loop;
                // At the full duration a finite tween is at its very end, whatever the rounding of
                // delay plus loops.
                if (Loops >= 0 && (loop >= Loops || time >= FullDuration))
                {
                    loop = Loops - 1;
                    progress = 1f;
                }
            }
            ApplyMirrored(loop, progress);
            if (Loops >= 0 && time >= FullDuration)
            {
                if (!IsComplete)
                {
                    IsComplete = true;
                    OnCompleteCallback?.Invoke();
                }
            }
            else
            {
                IsComplete = false;
            }
        }

        /// <summary>
        /// Kill(true): finite tweens jump to their very end, endless ones to the end of the loop
        /// they are in; OnComplete runs either way.
        /// </summary>
        internal void Complete()
        {
            if (Loops >= 0)
            {
                Goto(FullDuration);
                return;
            }
            if (!Started)
            {
                Started = true;
                Startup();
            }
            int loop = Duration > 0f ? (int)Math.Max(0.0, Math.Floor((Position - Delay) / Duration)) : 0;
            ApplyMirrored(loop, 1f);
            IsComplete = true;
            OnCompleteCallback?.Invoke();
        }

        internal virtual void Kill(bool complete)
        {
            if (!IsActive)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            IsActive = false;
            TweenManager.Remove(this);
        }

        internal void Restart()
        {
            if (!IsActive)
            {
                return;
            }
            Elapsed = 0f;
            IsComplete = false;
            IsPlaying = true;
            if (Started)
            {
                Goto(0f);
            }
        }

        private void ApplyMirrored(int loop, float progress)
        {
            if (LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                progress = 1f - progress;
            }
            Apply(loop, progress);
        }
    }
}
