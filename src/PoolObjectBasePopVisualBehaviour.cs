using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pop visual of a floating object: besides entering and leaving pools, the animations of its
/// removal. None of them moves or destroys the object; the caller decides what becomes of it.
/// </summary>
public class PoolObjectBasePopVisualBehaviour : AbstractBasePopVisualBehaviour
{
    [HideInInspector]
    [SerializeField]
    protected PoolObjectController _poolObjectController;

    public void SetPoolObjectController(PoolObjectController poolObjectController)
    {
        _poolObjectController = poolObjectController;
    }

    protected virtual float EncounterCharacterDuration
    {
        get { return ScriptableObjectsManager.Settings.AnimationPickupFloatingObjectDuration; }
    }

    protected virtual void PlayEncounterCharacterSound(GameView gameView)
    {
    }

    /// <summary>
    /// Picked up by a swimmer: grows by half while fading out where it stands.
    /// </summary>
    public IEnumerator DoWaitAnimationEncounterCharacter(GameView gameView)
    {
        float duration = EncounterCharacterDuration;

        PlayEncounterCharacterSound(gameView);
        transform.DOScale(transform.localScale * 1.5f, duration).SetEase(Ease.OutCubic);
        FadeOut(duration);

        yield return new WaitForSeconds(duration);
    }

    /// <summary>
    /// Thrown out of the pool: shrinks to nothing while fading out.
    /// </summary>
    public IEnumerator DoWaitAnimationDump(GameView gameView)
    {
        float duration = ScriptableObjectsManager.Settings.AnimationThrowOutOFPoolDuration;

        gameView.SoundManager.PlayDumpSound();
        transform.DOScale(0f, duration).SetEase(Ease.InCirc);
        FadeOut(duration);

        yield return new WaitForSeconds(duration);
    }

    public IEnumerator DoWaitAnimationSelfRemoval(GameView gameView, float duration)
    {
        FadeOut(duration);

        yield return new WaitForSeconds(duration);
    }
}
