// Stand-in for DOTween's Sequence (DG.Tweening): appended tweens played one after the other as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _children = new List<Tween>();
        private readonly List<float> _startTimes = new List<float>();
        private int _lastLoop = -1;
        private float _lastTime;

        internal Sequence()
        {
        }

        internal override object Target
        {
            get { return null; }
        }

        /// <summary>True once every appended tween's target has been destroyed.</summary>
        internal override bool TargetDestroyed
        {
            get { return _children.Count > 0 && _children.TrueForAll(child => child.TargetDestroyed); }
        }

        internal void AppendChild(Tween tween)
        {
            TweenManager.Remove(tween);
            tween.Owner = this;
            _children.Add(tween);
            _startTimes.Add(Duration);
            Duration += tween.FullDuration;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(int loop, float progress)
        {
            float time = progress * Duration;
            if (_lastLoop >= 0 && loop != _lastLoop && LoopType != LoopType.Yoyo)
            {
                // The loop that just ended is first played to its end.
                for (int i = 0; i < _children.Count; i++)
                {
                    MoveChild(i, Duration);
                }
                // A new loop starts again from the beginning: children go back to their start,
                // the last first so that the first child's start value is the one left.
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    if (_children[i].Started && !_children[i].TargetDestroyed)
                    {
                        _children[i].Goto(0f);
                    }
                }
                _lastTime = 0f;
            }
            _lastLoop = loop;
            if (time >= _lastTime)
            {
                for (int i = 0; i < _children.Count; i++)
                {
                    MoveChild(i, time);
                }
            }
            else
            {
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    MoveChild(i, time);
                }
            }
            _lastTime = time;
        }

        internal override void Kill(bool complete)
        {
            if (!IsActive)
            {
                return;
            }
            base.Kill(complete);
            foreach (Tween child in _children)
            {
                child.IsActive = false;
            }
        }

        private void MoveChild(int index, float time)
        {
            Tween child = _children[index];
            if (!child.IsActive || child.TargetDestroyed || (time < _startTimes[index] && !child.Started))
            {
                return;
            }
            float local = System.Math.Max(0f, System.Math.Min(time - _startTimes[index], child.FullDuration));
            if (local != child.Position)
            {
                child.Goto(local);
            }
        }
    }
}
