// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* methods that tween a Transform, RectTransform, Camera, CanvasGroup, Image or SpriteRenderer.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        #region Transform

        /// <summary>
        /// Unlike DOTween's DOMove, this takes no snapping argument; the same holds for the other
        /// move, anchor-position and size-delta shortcuts here.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = x;
                target.localPosition = position;
            }, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// The mode argument is ignored: every call turns each Euler axis by its shortest signed
        /// angle. FastBeyond360 and the axis-add modes, which in DOTween can turn past 360 degrees
        /// or add to the current rotation, act like a shortest turn here.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return Make(target, duration, () =>
            {
                start = target.eulerAngles;
                change = ShortestTurn(start, endValue);
            }, f => target.eulerAngles = start + change * f);
        }

        /// <summary>
        /// As in DORotate, mode is ignored here, and each local Euler axis takes its shortest turn.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return Make(target, duration, () =>
            {
                start = target.localEulerAngles;
                change = ShortestTurn(start, endValue);
            }, f => target.localEulerAngles = start + change * f);
        }

        /// <summary>
        /// The scale springs towards start + punch and back, vibrato half-swings that fade out
        /// (elasticity 0 keeps it on the punch side, 1 swings as far the other way), ending at the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            Tweener tweener = Make(target, duration, () => start = target.localScale, f =>
            {
                float wave = 0f;
                if (f < 1f)
                {
                    wave = (float)Math.Sin(Math.PI * vibrato * f) * (1f - f);
                    if (wave < 0f)
                    {
                        wave *= elasticity;
                    }
                }
                target.localScale = start + punch * wave;
            });
            tweener.Ease = Ease.Linear;
            return tweener;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato);
        }

        /// <summary>Random local position offsets within strength, fading out, ending at the start position.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = null;
            Tweener tweener = Make(target, duration, () =>
            {
                start = target.localPosition;
                offsets = ShakeOffsets(duration, strength, vibrato);
            }, f => target.localPosition = start + ShakeOffset(offsets, f));
            tweener.Ease = Ease.Linear;
            return tweener;
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato = 10)
        {
            return target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato);
        }

        /// <summary>Random scale offsets within strength, fading out, ending at the start scale.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = null;
            Tweener tweener = Make(target, duration, () =>
            {
                start = target.localScale;
                offsets = ShakeOffsets(duration, strength, vibrato);
            }, f => target.localScale = start + ShakeOffset(offsets, f));
            tweener.Ease = Ease.Linear;
            return tweener;
        }

        /// <summary>Moves the position by the given amount, adding only its own change so several can run at once.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return By(target, duration, change => target.position += change, byValue);
        }

        /// <summary>Local-position form of DOBlendableMoveBy.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return By(target, duration, change => target.localPosition += change, byValue);
        }

        /// <summary>Adds to the scale by the given amount, adding only its own change so several can run at once.</summary>
        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            return By(target, duration, change => target.localScale += change, byValue);
        }

        #endregion

        #region RectTransform

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, duration, () => (Vector3)target.sizeDelta, v => target.sizeDelta = v, endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.anchoredPosition.y, y =>
            {
                Vector2 position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue);
        }

        #endregion

        #region Camera

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return To(target, duration, () => target.orthographicSize, size => target.orthographicSize = size, endValue);
        }

        #endregion

        #region Fades and colours

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => target.alpha, alpha => target.alpha = alpha, endValue);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, duration, () => target.color, color => target.color = color, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, duration, () => target.color, color => target.color = color, endValue);
        }

        /// <summary>
        /// Changes the colour towards endValue by the difference read at the start, adding only its
        /// own change so several can run at once.
        /// </summary>
        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            float[] change = new float[4];
            float[] applied = new float[4];
            return Make(target, duration, () =>
            {
                Color color = target.color;
                change[0] = endValue.r - color.r;
                change[1] = endValue.g - color.g;
                change[2] = endValue.b - color.b;
                change[3] = endValue.a - color.a;
                Array.Clear(applied, 0, 4);
            }, f =>
            {
                Color color = target.color;
                color.r += change[0] * f - applied[0];
                color.g += change[1] * f - applied[1];
                color.b += change[2] * f - applied[2];
                color.a += change[3] * f - applied[3];
                target.color = color;
                for (int i = 0; i < 4; i++)
                {
                    applied[i] = change[i] * f;
                }
            });
        }

        #endregion

        #region Kill

        /// <summary>Kills every tween on this component (Transform, Camera, CanvasGroup, Image, SpriteRenderer...).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        #endregion

        #region Helpers

        private static Tweener Make(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            return TweenManager.Add(new Tweener(target, duration, startup, apply));
        }

        /// <summary>From the value read when the tween starts to endValue.</summary>
        private static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            float start = 0f;
            return Make(target, duration, () => start = get(), f => set(start + (endValue - start) * f));
        }

        private static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            Vector3 start = Vector3.zero;
            return Make(target, duration, () => start = get(), f => set(start + (endValue - start) * f));
        }

        /// <summary>The colour's alpha from its value when the tween starts to endValue.</summary>
        private static Tweener Fade(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, float endValue)
        {
            return To(target, duration, () => get().a, alpha =>
            {
                Color color = get();
                color.a = alpha;
                set(color);
            }, endValue);
        }

        /// <summary>Adds byValue over the tween, giving add only its own change since the last frame so several can run at once.</summary>
        private static Tweener By(UnityEngine.Object target, float duration, Action<Vector3> add, Vector3 byValue)
        {
            Vector3 applied = Vector3.zero;
            return Make(target, duration, () => applied = Vector3.zero, f =>
            {
                Vector3 value = byValue * f;
                add(value - applied);
                applied = value;
            });
        }

        private static Vector3 ShortestTurn(Vector3 from, Vector3 to)
        {
            return new Vector3(ShortestTurn(from.x, to.x), ShortestTurn(from.y, to.y), ShortestTurn(from.z, to.z));
        }

        private static float ShortestTurn(float from, float to)
        {
            float turn = (to - from) % 360f;
            if (turn > 180f)
            {
                turn -= 360f;
            }
            else if (turn < -180f)
            {
                turn += 360f;
            }
            return turn;
        }

        /// <summary>One random offset per vibration (vibrato per second), shrinking to zero at the end.</summary>
        private static Vector3[] ShakeOffsets(float duration, Vector3 strength, int vibrato)
        {
            int count = Math.Max(2, (int)Math.Round(vibrato * duration));
            Vector3[] offsets = new Vector3[count + 1];
            for (int i = 1; i < count; i++)
            {
                float fade = 1f - (float)i / count;
                offsets[i] = new Vector3(
                    strength.x * UnityEngine.Random.Range(-1f, 1f),
                    strength.y * UnityEngine.Random.Range(-1f, 1f),
                    strength.z * UnityEngine.Random.Range(-1f, 1f)) * fade;
            }
            return offsets;
        }

        private static Vector3 ShakeOffset(Vector3[] offsets, float f)
        {
            if (f >= 1f)
            {
                return Vector3.zero;
            }
            float position = f * (offsets.Length - 1);
            int index = (int)position;
            float between = position - index;
            return offsets[index] + (offsets[index + 1] - offsets[index]) * between;
        }

        #endregion
    }
}
