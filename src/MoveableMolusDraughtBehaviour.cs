/*
 * Animates the draught's move: it advances every child sprite frame, plays its sound and slides
 * the global transform to the foreseen tile. There is no turn or scale, and the coroutine waits
 * only for the slide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Behaviour controlling movements of the moveable molus Draught
/// </summary>
public class MoveableMolusDraughtBehaviour : MoveableDepopablePoolObjectBehaviour
{

    #region Movement execution

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Stops any tween still on the global transform, so the new slide starts from where the
        // object is.
        MoveableController.GlobalTransform.DOKill();
        MultipleSpritesController[] multipleSpritesControllers = MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i=0;i< multipleSpritesControllers.Length;i++)
        {
            multipleSpritesControllers[i].GoToNextSprite(MoveDuration);
        }
        gameView.SoundManager.PlayDraughtSound();

        Vector3 forseenPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
             MoveableController.Item.Width,
             MoveableController.Item.Height,
             MoveableController.ForseenCoordinates,
             MoveableController.ForseenDirection
            );
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(forseenPosition, MoveDuration)
                                    .SetEase(Ease.InOutExpo)
            ;

        // The sprite frame changes are not waited on.
        yield return moveTween.WaitForCompletion();
    }

    #endregion
}
