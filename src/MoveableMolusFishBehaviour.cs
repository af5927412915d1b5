/*
 * Animates the fish's move on the global transform, without a scale pulse. It starts a shade
 * effect, advances every child sprite frame, plays the fish sound and slides to the foreseen tile.
 * When the heading changes it also turns, and the coroutine waits for the turn and then the slide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Behaviour controlling the movement of the moveable molus Fish
/// </summary>
public class MoveableMolusFishBehaviour : MoveablePoolObjectBehaviour
{

    #region Movement execution

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        MoveableController.GlobalTransform.DOKill();

        // Started without waiting, so the shade runs alongside the slide.
        if (MoveableController.WaterShadesController != null)
        {
            StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
        }
        MultipleSpritesController[] multipleSpritesControllers = MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i=0;i< multipleSpritesControllers.Length;i++)
        {
            multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
        }
        gameView.SoundManager.PlayFishSound();

        Vector3 forseenPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
             MoveableController.Item.Width,
             MoveableController.Item.Height,
             MoveableController.ForseenCoordinates,
             MoveableController.ForseenDirection
            );

        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(forseenPosition, MoveDuration)
                                    .SetEase(Ease.InOutExpo)
            ;
        // Compares the foreseen heading with the current one; Same skips the turn, Reverse uses
        // Rotate180Duration and other turns use Rotate90Duration.
        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        if (comparison != DirectionComparisonEnum.Same)
        {
            float rotateDuration = Rotate90Duration;
            if (comparison == DirectionComparisonEnum.Reverse)
            {
                rotateDuration = Rotate180Duration;
            }
            Tween rotateTween;
            // Uses absolute Z angles: Left 90, Right -90, Down 180, anything else 0. The global
            // transform turns, so the whole object rotates.
            switch (MoveableController.ForseenDirection)
            {
                case DirectionEnum.Left:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 90), rotateDuration);
                    break;
                case DirectionEnum.Right:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, -90), rotateDuration);
                    break;
                case DirectionEnum.Down:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 180), rotateDuration);
                    break;
                default:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 0), rotateDuration);
                    break;
            }
            yield return rotateTween.WaitForCompletion();
        }
        yield return moveTween.WaitForCompletion();
    }

    #endregion // Movement execution
}
