// Stand-in for DOTween's Ease (DG.Tweening): the easing curves the game names, with their usual shapes.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only the listed curves exist, so member numbers here do not match DOTween's fuller Ease
    /// enum, which also has curves such as InSine, OutSine and InQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        OutBounce,
        OutFlash
    }

    /// <summary>
    /// Maps a linear progress in [0, 1] to the eased progress of each curve.
    /// </summary>
    internal static class EaseCurves
    {
        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * p) - 1.0) / 2.0);
                case Ease.OutQuad:
                    return 1f - (1f - p) * (1f - p);
                case Ease.InOutQuad:
                    return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
                case Ease.InCubic:
                    return p * p * p;
                case Ease.OutCubic:
                    return 1f - (1f - p) * (1f - p) * (1f - p);
                case Ease.InOutCubic:
                    return p < 0.5f ? 4f * p * p * p : 1f - 4f * (1f - p) * (1f - p) * (1f - p);
                case Ease.InExpo:
                    return p <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (p - 1.0));
                case Ease.OutExpo:
                    return p >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * p);
                case Ease.InOutExpo:
                    if (p <= 0f || p >= 1f)
                    {
                        return p <= 0f ? 0f : 1f;
                    }
                    return p < 0.5f
                        ? (float)Math.Pow(2.0, 20.0 * p - 10.0) / 2f
                        : (2f - (float)Math.Pow(2.0, -20.0 * p + 10.0)) / 2f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1.0 - p * p);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1.0 - (p - 1.0) * (p - 1.0));
                case Ease.OutBounce:
                    return OutBounce(p);
                case Ease.OutFlash:
                    // Decelerating flash towards the end value (a single flash: no flash count is set anywhere).
                    return (float)Math.Sin(p * Math.PI / 2.0);
                default:
                    return p;
            }
        }

        private static float OutBounce(float p)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (p < 1f / d)
            {
                return n * p * p;
            }
            if (p < 2f / d)
            {
                p -= 1.5f / d;
                return n * p * p + 0.75f;
            }
            if (p < 2.5f / d)
            {
                p -= 2.25f / d;
                return n * p * p + 0.9375f;
            }
            p -= 2.625f / d;
            return n * p * p + 0.984375f;
        }
    }
}
