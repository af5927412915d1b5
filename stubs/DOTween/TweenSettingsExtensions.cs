// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): the chained settings of a tween and Sequence.Append.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.Loops = loops;
            t.LoopType = loopType;
            return t;
        }

        /// <summary>Runs once, when the tween (all its loops) has finished.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        /// <summary>Plays the tween after everything already in the sequence; it no longer runs on its own.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendChild(t);
            return s;
        }
    }
}
