/*
 * Animates a sprite as if seen under water. Each cycle sways its local x and y between -Move and
 * +Move, scales it to Scale × ScaleFactor and back, and fades its alpha toward MinAlpha and then
 * MaxAlpha, with each step's duration stretched at random. The coroutine starts four DOTween
 * sequences together, waits for all of them, and repeats while the component is active and
 * enabled.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[AddComponentMenu("⧫ Valrotra Lab ⧫/Under Water Sprite Effect")]
[DisallowMultipleComponent]
[RequireComponent(typeof(SpriteRenderer))]
public class UnderWaterSpriteEffect : MonoBehaviour
{
    #region Fields

    [Header("Move")]
    [Range(0f, 0.2f)]
    public float MoveX = 0.024f;

    [Range(0f, 0.2f)]
    public float MoveY = 0f;

    [Range(0f, 1.5f)]
    public float MoveDuration = 1.363f;

    /// <summary>
    /// Each duration is MoveDuration × (1 + r), where r is drawn from [-factor, factor]; 1.363 with
    /// 0.3 gives about 0.954 to 1.772 seconds.
    /// </summary>
    [Range(0f, 1f)]
    public float MoveDurationRandomFactor = 0.3f;

    [Header("Scale")]
    [Range(0.5f, 1.5f)]
    public float Scale = 1f;

    [Range(0f, 1.5f)]
    public float ScaleDuration = 1.5f;

    [Range(0f, 1f)]
    public float ScaleDurationRandomFactor = 0.3f;

    [Range(0f, 1f)]
    public float MinAlpha = 0.7f;

    [Range(0f, 1f)]
    public float MaxAlpha = 0.9f;

    [Range(0f, 1.5f)]
    public float AlphaDuration = 1f;

    [Range(0f, 1f)]
    public float AlphaDurationRandomFactor = 0.3f;

    /// <summary>
    /// The alpha targets are multiplied by this renderer's alpha, so a value of 0.5 turns the
    /// 0.7–0.9 range into 0.35–0.45.
    /// </summary>
    [Header("Alpha")]
    public SpriteRenderer AlphaBasedOnSprite = null;

    private SpriteRenderer _spriteRenderer = null;

    #endregion

    #region Private Methods

    private void Start()
    {
        // Start is the only place the loop is launched, so once it ends it does not resume on
        // re-enable.
        _spriteRenderer = gameObject.SafeGetComponent<SpriteRenderer>(true);
        StartCoroutine(CycleEffect());
    }

    private void OnDestroy()
    {
        StopCoroutine(CycleEffect());
    }

    private IEnumerator CycleEffect()
    {
        // The check runs once per cycle, so a disabled component finishes its current cycle before
        // the loop ends.
        while (isActiveAndEnabled)
        {
            float alphaFactor = 1f;
            if (AlphaBasedOnSprite != null)
            {
                alphaFactor = AlphaBasedOnSprite.GetAlpha();

                // A source that is almost invisible hides this sprite at once instead of fading it
                // down.
                if (alphaFactor < 0.01f)
                {
                    _spriteRenderer.SetAlpha(0f);
                }
            }

            Sequence alphaSeq = DOTween.Sequence();

            // The colours copy the current RGB, so only alpha is tweened.
            Color minColor = _spriteRenderer.color;
            minColor.a = MinAlpha * alphaFactor;
            Color maxColor = _spriteRenderer.color;
            maxColor.a = MaxAlpha * alphaFactor;

            alphaSeq.Append(_spriteRenderer.DOBlendableColor(minColor, AlphaDuration * (1f + Random.Range(-AlphaDurationRandomFactor, AlphaDurationRandomFactor))));
            alphaSeq.Append(_spriteRenderer.DOBlendableColor(maxColor, AlphaDuration * (1f + Random.Range(-AlphaDurationRandomFactor, AlphaDurationRandomFactor))));

            Sequence moveSeq = DOTween.Sequence();

            // The targets are absolute local positions, so the sprite sways around local zero
            // rather than its starting point; with MoveY 0 the y tweens hold it at 0.
            moveSeq.Append(transform.DOLocalMoveX(-MoveX, MoveDuration * (1f + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor))));
            moveSeq.Append(transform.DOLocalMoveX(MoveX, MoveDuration * (1f + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor))));

            Sequence moveYSeq = DOTween.Sequence();
            moveYSeq.Append(transform.DOLocalMoveY(-MoveY, MoveDuration * (1f + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor))));
            moveYSeq.Append(transform.DOLocalMoveY(MoveY, MoveDuration * (1f + Random.Range(-MoveDurationRandomFactor, MoveDurationRandomFactor))));

            Sequence scaleSeq = DOTween.Sequence();

            // Uniform scale targets replace any non-uniform starting scale.
            scaleSeq.Append(transform.DOScale(AssetBundlesManager.ScaleFactor * Scale, ScaleDuration * (1f + Random.Range(-ScaleDurationRandomFactor, ScaleDurationRandomFactor))));
            scaleSeq.Append(transform.DOScale(AssetBundlesManager.ScaleFactor, ScaleDuration * (1f + Random.Range(-ScaleDurationRandomFactor, ScaleDurationRandomFactor))));

            // The sequences already run in parallel, so these waits make each cycle last as long
            // as the longest one.
            yield return moveSeq.WaitForCompletion();
            yield return moveYSeq.WaitForCompletion();
            yield return scaleSeq.WaitForCompletion();
            yield return alphaSeq.WaitForCompletion();
        }
    }

    #endregion
}
