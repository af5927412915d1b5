using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows and hides an item of a pool by fading the sprites it had when created back to their own
/// alpha or to 0.
/// </summary>
public abstract class AbstractBasePopVisualBehaviour : MonoBehaviour
{
    private SpriteRenderer[] _spriteRenderers;
    private float[] _shownAlphas;
    private readonly List<Tween> _tweens = new List<Tween>();

    protected virtual void Awake()
    {
        // The alpha each sprite has now is the one it shows with.
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        _shownAlphas = new float[_spriteRenderers.Length];
        for (var i = 0; i < _spriteRenderers.Length; i++)
        {
            _shownAlphas[i] = _spriteRenderers[i].GetAlpha();
        }
    }

    /// <summary>
    /// Shows the item at once, stopping any running fade.
    /// </summary>
    public void Init()
    {
        KillTweens();
        for (var i = 0; i < _spriteRenderers.Length; i++)
        {
            _spriteRenderers[i].SetAlpha(_shownAlphas[i]);
        }
    }

    /// <summary>
    /// Fades in from transparent during the first half of the camera move to the pool.
    /// </summary>
    public void AnimateOnEnterPool()
    {
        KillTweens();
        float duration = ScriptableObjectsManager.Settings.ChangePoolCameraMovementDuration / 2f;
        for (var i = 0; i < _spriteRenderers.Length; i++)
        {
            _spriteRenderers[i].SetAlpha(0f);
            _tweens.Add(_spriteRenderers[i].DOFade(_shownAlphas[i], duration));
        }
    }

    /// <summary>
    /// Fades out during the first half of the camera move away from the pool.
    /// </summary>
    public void AnimateOnExitPool()
    {
        FadeOut(ScriptableObjectsManager.Settings.ChangePoolCameraMovementDuration / 2f);
    }

    protected void FadeOut(float duration)
    {
        KillTweens();
        for (var i = 0; i < _spriteRenderers.Length; i++)
        {
            _tweens.Add(_spriteRenderers[i].DOFade(0f, duration));
        }
    }

    private void KillTweens()
    {
        foreach (var tween in _tweens)
        {
            tween.Kill(false);
        }
        _tweens.Clear();
    }
}
