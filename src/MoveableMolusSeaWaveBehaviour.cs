/*
 * Moves a wave across the pool in a repeating three-move rhythm and requests its removal when it
 * fails to move in a direction or stays on wild water for too many consecutive moves. EndMove
 * alternates the moves-per-turn rate. ForseeForceOnOutOfPool counts consecutive wild-water moves
 * in two serialized fields. The animation coroutine advances sprites, plays a wave sound that
 * speeds up on the same beat that grants two moves, rotates the whole object and waits for the
 * move.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MoveableMolusSeaWaveBehaviour : MoveablePoolObjectBehaviour
{

    [Header("SeaWave Properties")]
    public int NbMovesOnWildWater = 2;


    #pragma warning disable
    [HideInInspector][SerializeField]
    private int _isOnWildWaterSinceXMoves = 0;
    [HideInInspector][SerializeField]
    private int _lastNbCompletedMoveWhenOnWildWater = -1;
    #pragma warning restore

    public override void EndMove()
    {
        // Cycle of three: remainder 1 (for example after 4 moves) gives two moves per turn,
        // remainder 2 (after 5) gives one, and remainder 0 leaves the rate unchanged.
        switch (MoveableController.Item.NbCompletedMoves % 3)
        {
            case 1:
                MoveableController.Item.NbMovesPerTurn = 2;
                break;
            case 2:
                MoveableController.Item.NbMovesPerTurn = 1;
                break;
        }
        base.EndMove();
    }

    protected override DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
    {
        // Any failed direction makes the wave ask to be removed, while the base still chooses the
        // fallback direction.
        MoveableController.IsRequestingDepop = true;
        return base.GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, failedDirection);
    }

    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        if (groundType == GroundTypeEnum.WildWater)
        {
            //Wild water detected
            if(MoveableController.NbCompletedMoves == _lastNbCompletedMoveWhenOnWildWater+1)
            {
                _isOnWildWaterSinceXMoves ++;
                _lastNbCompletedMoveWhenOnWildWater ++;
            }
            else
            {
                _isOnWildWaterSinceXMoves = 1;
                _lastNbCompletedMoveWhenOnWildWater = MoveableController.NbCompletedMoves;
            }
            
            if(_isOnWildWaterSinceXMoves > NbMovesOnWildWater)
            {
                MoveableController.IsRequestingDepop = true;
            }
        }
        else
        {
            base.ForseeForceOnOutOfPool(groundType);
        }
    }

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        //Kill old tweens
        MoveableController.GlobalTransform.DOKill(false);

        MultipleSpritesController[] controllers = MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>();
        foreach (MultipleSpritesController controller in controllers)
        {
            controller.GoToNextSprite(MoveDuration);
        }

        // Uses the same remainder-1 test that EndMove uses to grant two moves per turn.
        bool fastForward = MoveableController.Item.NbCompletedMoves % 3 == 1;
        gameView.SoundManager.PlayWaveSound(fastForward);

        Vector3 finalPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(finalPosition, MoveDuration).SetEase(Ease.InOutExpo);

        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        // Rotation is applied to GlobalTransform, turning the whole object. A reversal uses the
        // 180-degree duration. The target z angle depends only on the new direction: Left 90,
        // Right -90, Down 180, otherwise 0. This relies on Item.Direction still holding the old
        // direction.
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
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, 90f), rotateDuration, RotateMode.Fast);
                    break;
                case DirectionEnum.Right:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, -90f), rotateDuration, RotateMode.Fast);
                    break;
                case DirectionEnum.Down:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, 180f), rotateDuration, RotateMode.Fast);
                    break;
                default:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, 0f), rotateDuration, RotateMode.Fast);
                    break;
            }

            yield return rotateTween.WaitForCompletion();
        }
        
        //Check for end of animation, after waiting for rotation as well
        yield return moveTween.WaitForCompletion();
    }

}
