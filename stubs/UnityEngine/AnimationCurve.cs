// Stand-in for Unity's AnimationCurve and Keyframe (see README): straight lines between keys.
namespace UnityEngine
{
    public sealed class AnimationCurve
    {
        /// <summary>Stand-in default: a straight line from (0, 0) to (1, 1).</summary>
        public AnimationCurve()
            : this(new Keyframe(0f, 0f), new Keyframe(1f, 1f))
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys { get; set; }

        /// <summary>Linear between the surrounding keys; the end values hold outside them.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    float t = b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f;
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }
}
