// Stand-in for DOTween's DOTween class (DG.Tweening): creating sequences and killing tweens by target.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>An empty sequence that starts playing at once; tweens are appended to it.</summary>
        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        /// <summary>Kills every running tween whose target is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.KillByTarget(targetOrId, complete);
        }
    }
}
