/*
 * Animates the crab's move and asks for the crab to be removed once it stays out of a pool too
 * long. ForseeForceOnOutOfPool remembers the last move number it was called on, so it can tell
 * whether calls come on back-to-back moves. Once such a run exceeds NbMovesOutOfPool it raises
 * IsRequestingDepop. The animation picks a sprite frame from the turn direction, then slides and,
 * on a turn, rotates the global transform.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Behaviour controlling movements of the moveable Molus Crab
/// </summary>
public class MoveableMolusCrabBehaviour : MoveablePoolObjectBehaviour
{

    #region Movement settings

    /// <summary>
    /// Depop is requested once the run exceeds this value, so with 3 it happens on the fourth
    /// consecutive call.
    /// </summary>
    [Header("Crab Properties")]
    /// <summary>
    /// Number of moves that the molus needs to be out of a pool to start despawning
    /// </summary>
    public int NbMovesOutOfPool = 3;

    /// <summary>
    /// Starting at -1 lets a first call at move 0 count as consecutive; either branch then gives a
    /// run of 1.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int _lastNbCompletedMoveWhenOutOfPool = -1;

    /// <summary>
    /// Least number of moves that the molus has been out of a pool
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int _isOutOfPoolSinceXMoves = 0;

    /// <summary>
    /// Calls at moves 5, 6, 7 and 8 give runs 1, 2, 3 and 4, and the fourth sets the flag. Calls at
    /// 5 and then 7 reset the run to 1. groundType is not used.
    /// </summary>
    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        if (MoveableController.NbCompletedMoves == _lastNbCompletedMoveWhenOutOfPool + 1)
        {
            _isOutOfPoolSinceXMoves++;
            // Keeps the stored move number equal to the current one for the next comparison.
            _lastNbCompletedMoveWhenOutOfPool++;
        }
        else
        {
            _isOutOfPoolSinceXMoves = 1;
            _lastNbCompletedMoveWhenOutOfPool = MoveableController.NbCompletedMoves;
        }

        if (_isOutOfPoolSinceXMoves > NbMovesOutOfPool)
        {
            // Set here but never cleared here.
            MoveableController.IsRequestingDepop = true;
        }
    }

    #endregion


    #region Movement execution

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        MoveableController.GlobalTransform.DOKill();

        // Compares the current direction to the foreseen one, in that order. ClockWise shows frame
        // 0, CounterClockWise or Same shows frame 1, and Reverse leaves the frame as it is.
        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.Item.Direction, MoveableController.ForseenDirection);
        MultipleSpritesController[] multipleSpritesControllers = MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        for (int i=0;i< multipleSpritesControllers.Length;i++)
        {
            if (comparison == DirectionComparisonEnum.ClockWise)
            {
                multipleSpritesControllers[i].ForceCurrentsprite(0, MoveDuration);
            }
            else if (comparison == DirectionComparisonEnum.CounterClockWise || comparison == DirectionComparisonEnum.Same)
            {
                multipleSpritesControllers[i].ForceCurrentsprite(1, MoveDuration);
            }
        }
        gameView.SoundManager.PlayCrabSound();

        Vector3 forseenPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
             MoveableController.Item.Width,
             MoveableController.Item.Height,
             MoveableController.ForseenCoordinates,
             MoveableController.ForseenDirection
            );
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(forseenPosition, MoveDuration)
                                    .SetEase(Ease.InOutExpo)
            ;
        // A Reverse turn uses Rotate180Duration and other turns use Rotate90Duration; the target
        // angles are absolute.
        if (comparison != DirectionComparisonEnum.Same)
        {
            float rotateDuration = Rotate90Duration;
            if (comparison == DirectionComparisonEnum.Reverse)
            {
                rotateDuration = Rotate180Duration;
            }
            Tween rotateTween;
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

    #endregion
}
