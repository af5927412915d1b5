/*
 * Makes an object pulse by scaling it up and back in a looping yoyo tween, while a SpriteShadow
 * child grows by a larger factor and stays offset from it. Start builds the shadow and then starts
 * the effect, OnDisable stops it, and Update refreshes the shadow's offset and colour each frame
 * while playing. IsPlaying prevents a second start and decides whether finished tweens restart.
 */
using DG.Tweening;
using UnityEngine;

[AddComponentMenu("⧫ Valrotra Lab ⧫/Object Bump Effect")]
[DisallowMultipleComponent]
public class ObjectBumpEffect : MonoBehaviour
{
    #region Fields

    [Range(0f, 0.4f)]
    public float ScaleIncrease = 0.1f;

    /// <summary>
    /// The shadow's target scale is 1 + factor × ScaleIncrease; with the defaults that is 1 + 2 ×
    /// 0.1 = 1.2, and a negative factor shrinks it.
    /// </summary>
    [Range(-4f, 4f)]
    public float ShadowScaleIncreaseFactor = 2f;

    [Range(0f, 10f)]
    public float ScaleDuration = 3f;

    public Ease Easing = Ease.InOutQuad;

    [Range(0f, 1f)]
    public float ShadowStrength = 0.1f;

    [Range(0f, 0.3f)]
    public float ShadowOffset = 0.1f;

    private Tween _scaleTween = null;

    private Tween _shadowTween = null;

    private SpriteShadow _shadow = null;

    #endregion

    #region Properties

    public bool IsPlaying { get; private set; } = false;

    #endregion

    #region Private Methods

    private void Start()
    {
        Setup();
        StartEffect();
    }

    private void OnDisable()
    {
        StopEffect();
    }

    private void OnDestroy()
    {
        if (_shadow != null)
        {
            Destroy(_shadow);
        }
    }

    private void Setup()
    {
        IsPlaying = false;

        // SpriteShadow disallows multiple components, so any existing one is removed with
        // DestroyImmediate; a plain Destroy waits until the end of the frame and AddComponent
        // would then be refused.
        SpriteShadow spriteShadow = gameObject.SafeGetComponent<SpriteShadow>(false);
        if (spriteShadow != null)
        {
            DestroyImmediate(spriteShadow);
        }

        _shadow = gameObject.AddComponent<SpriteShadow>();
        // A null controller leaves the shadow unregistered, and true keeps the wind effect from
        // being copied.
        _shadow.Setup(null, true);
    }

    private void Update()
    {
        if (IsPlaying && _shadow != null)
        {
            // Angle 0 keeps the shadow offset along the world x axis.
            _shadow.UpdateShadow(ShadowStrength, ShadowOffset, 0f);
        }
    }

    #endregion

    #region Public Methods

    public void StartEffect()
    {
        if (!IsPlaying)
        {
            // Scaling the object
            _scaleTween = transform.DOBlendableScaleBy(new Vector3(ScaleIncrease, ScaleIncrease, 0f), ScaleDuration)
                .SetEase(Easing)
                .SetLoops(2, LoopType.Yoyo)
                .OnComplete(() =>
                {
                    // Two yoyo loops go up and back once; OnComplete then restarts the tween, so
                    // it repeats only while IsPlaying holds. The blendable scale adds a relative
                    // amount, so it combines with other scale tweens.
                    if (IsPlaying)
                    {
                        _scaleTween.Restart();
                    }
                });

            // Scaling the shadow by an increased factor
            if (_shadow.Shadow != null)
            {
                // When environment effects are off, Setup builds no shadow object and only the
                // object itself pulses.
                _shadowTween = _shadow.Shadow.transform.DOScale(new Vector3(1f + ShadowScaleIncreaseFactor * ScaleIncrease, 1f + ShadowScaleIncreaseFactor * ScaleIncrease, 0f), ScaleDuration)
                    .SetEase(Easing)
                    .SetLoops(2, LoopType.Yoyo)
                    .OnComplete(() =>
                    {
                        if (IsPlaying)
                        {
                            _shadowTween.Restart();
                        }
                    });
            }

            IsPlaying = true;
        }
    }

    public void StopEffect()
    {
        if (IsPlaying)
        {
            // Killing with complete set to true jumps to the end state, which after the two yoyo
            // loops is the starting scale.
            _scaleTween.Kill(true);
            if (_shadowTween != null) _shadowTween.Kill(true);
            IsPlaying = false;
        }
    }

    #endregion
}
