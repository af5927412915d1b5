/*
 * Moves the hook through a few scaled hops and then turns it into a throwable molus. EndMove
 * checks the completed-move count before the base call. At 3 it sets the molus behaviour to
 * trigger only on meeting the hero and to throw along a direction line of radius 2, then removes
 * this component at once. Each hop scales the global transform to a value picked by move number
 * and slides it. It adds a ricochet at count 2 and ends with an endless bob.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Behaviour controlling movements of the moveable molus Hook
/// </summary>
public class MoveableMolusHookBehaviour : MoveablePoolObjectBehaviour
{

    #region Movement settings

    public override void EndMove()
    {
        int moveSinceSpawning = MoveableController.NbCompletedMoves;
        if (moveSinceSpawning == 3)
        {
            TransformFromMovingMolusToThrowableMolus();
        }
        base.EndMove();
    }

    private void TransformFromMovingMolusToThrowableMolus()
    {
        MoveableController.MolusBehaviour.ActivationTrigger = MolusActivationTriggerEnum.OnEncounterHeroOnly;
        MoveableController.MolusBehaviour.HeroSpecificActivationMode = HeroSpecificMolusActivationModeEnum.ThrowOnTargets;
        MoveableController.MolusBehaviour.TargettableAreaShape = TargettableAreaShapeEnum.DirectionLine;
        MoveableController.MolusBehaviour.Radius = 2;

        // DestroyImmediate removes this component right away, so it takes no part in later moves.
        DestroyImmediate(this);
    }

    #endregion


    #region Movement Execution

    /// <summary>
    /// Indexed by NbCompletedMoves in the animation; a count of 6 or more would run past the six
    /// entries.
    /// </summary>
    private float[] animationScales = new float[] { 1.2f, 1.5f, 1.0f, 1.25f, 0.9f, 0.8f };

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        MoveableController.GlobalTransform.DOKill();
        transform.DOKill();
        int numberMove = MoveableController.NbCompletedMoves;

        if (numberMove == 0)
        {
            // The fisherman sound plays only on the first hop.
            gameView.SoundManager.PlayFishermanSound();
        }

        // Sets an absolute uniform scale, for example 1.2 on move 0 and 1.5 on move 1, reached
        // over the slide's duration.
        float scaleSize = animationScales[numberMove];
        Tween scaleTween = MoveableController.GlobalTransform.DOScale(scaleSize, MoveDuration);

        Vector3 forseenPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
             MoveableController.Item.Width,
             MoveableController.Item.Height,
             MoveableController.ForseenCoordinates,
             MoveableController.ForseenDirection
            );
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(forseenPosition, MoveDuration)
                                    .SetEase(Ease.InOutExpo)
            ;
        

        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        

        yield return moveTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();

        if (MoveableController.NbCompletedMoves == 2)
        {
            // Passing false keeps the particle system's local placement relative to the global
            // transform it is parented to.
            Instantiate(ScriptableObjectsManager.PrefabLibrary.RicochetParticleSystem, MoveableController.GlobalTransform, false);
            if (MoveableController.NbCompletedMoves == 2)
            {
                gameView.SoundManager.PlayRicochetSound();
            }

            if (MoveableController.WaterShadesController != null)
            {
                // Started without waiting, so the shade runs on while the bob begins.
                StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
            }
        }

        // The bob runs forever, 0.07 units over 1.4 seconds each way. It targets this transform,
        // so the next move kills it before starting its own.
        transform.DOBlendableMoveBy(new Vector3(0.0f, 0.07f), 1.4f)
              .SetEase(Ease.InOutCubic)
              .SetLoops(-1, LoopType.Yoyo)
            ;
    }

    #endregion // Movement execution
}
