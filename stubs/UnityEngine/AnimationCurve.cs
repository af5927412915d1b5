// Stand-in for Unity's AnimationCurve (see README): no key is ever added here, and a curve without keys evaluates to 0.
namespace UnityEngine
{
    public sealed class AnimationCurve
    {
        /// <summary>As Unity's for a curve without keys: 0 at any time.</summary>
        public float Evaluate(float time) => 0f;
    }
}
