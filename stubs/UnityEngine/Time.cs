// Stand-in for Unity's Time (see README): simulated time that Engine advances by a fixed step per frame.
namespace UnityEngine
{
    public sealed class Time
    {
        private static float _timeScale = 1f;

        /// <summary>Scaled time in double precision, so that WaitForSeconds ends on the expected frame.</summary>
        internal static double PreciseTime;

        internal static double PreciseUnscaledTime;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time => (float)PreciseTime;

        public static float unscaledTime => (float)PreciseUnscaledTime;

        public static float timeScale
        {
            get => _timeScale;
            set => _timeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * _timeScale;
            PreciseUnscaledTime += step;
            PreciseTime += (double)step * _timeScale;
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            PreciseTime = 0;
            PreciseUnscaledTime = 0;
        }
    }
}
