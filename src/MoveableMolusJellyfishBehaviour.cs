/*
 * Animates the jellyfish's move: it advances every child sprite frame, plays the fish sound and
 * slides the global transform to the foreseen tile. When the heading changes it also turns to an
 * absolute angle, and the coroutine waits for the turn and then the slide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Behaviour controlling movements of the moveable Molus Jellyfish
/// </summary>
public class MoveableMolusJellyfishBehaviour : MoveablePoolObjectBehaviour
{

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Stops earlier tweens on the global transform, so the new slide and turn start from its
        // current state.
        MoveableController.GlobalTransform.DOKill();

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
        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        // Reverse uses Rotate180Duration and other turns use Rotate90Duration; Same skips the turn
        // entirely.
        if (comparison != DirectionComparisonEnum.Same)
        {
            float rotateDuration = Rotate90Duration;
            if (comparison == DirectionComparisonEnum.Reverse)
            {
                rotateDuration = Rotate180Duration;
            }
            Tween rotateTween;
            // Uses absolute angles: Left 90, Right -90, Down 180, otherwise 0.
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
}
