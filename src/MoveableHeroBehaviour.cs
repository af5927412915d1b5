/*
 * Animates the hero's step to its foreseen tile and only afterwards commits that tile and heading
 * to the item. DoWaitMove does nothing unless foreseen coordinates are set. Otherwise it waits on
 * DoWaitAnimationMoveToForseen, then copies ForseenCoordinates and ForseenDirection onto the item,
 * so the animation still sees the old direction. The animation runs a scale pulse, a slide and, on
 * a change of heading, a sprite turn side by side. GetForseenCoordinatesWhenMovingInDirection
 * turns a requested direction into target coordinates through the path-finding behaviour, and
 * EndMove closes path finding.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Behaviour controlling the movements of the hero Molus
/// </summary>
public class MoveableHeroBehaviour : AbstractMoveableBaseBehaviour
{

    #region Movement settings

    /// <summary>
    /// Hero Controller asociated to this behaviour
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected HeroController _moveableController;
    /// <summary>
    /// Protected read and public write: outside code assigns the controller. The field is
    /// serialized but hidden in the Inspector, so the link persists with the object.
    /// </summary>
    public HeroController MoveableController
    {
        protected get
        {
            return _moveableController;
        }

        set
        {
            _moveableController = value;
        }
    }

    #endregion


    #region Movement Execution

    public override IMoveable Moveable
    {
        get
        {
            return _moveableController;
        }
    }

    public override IEnumerator DoWaitMove(GameView gameView)
    {
        if (MoveableController.ForseenCoordinates != null)
        {
            yield return StartCoroutine(DoWaitAnimationMoveToForseen(gameView));
            // Written only after the animation has finished, because the animation compares
            // ForseenDirection with the item's current Direction to decide whether and how far to
            // turn.
            MoveableController.Item.Coordinates = MoveableController.ForseenCoordinates;
            MoveableController.Item.Direction = MoveableController.ForseenDirection;
        }
    }

    public override void EndMove()
    {
        if (_pathFindingBehaviour != null)
        {
            _pathFindingBehaviour.EndPathFinding();
        }
    }

    protected virtual IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Stops tweens still running on both transforms, so a new move does not fight a
        // half-finished one.
        MoveableController.SpritesTransform.DOKill();
        MoveableController.GlobalTransform.DOKill();

        if (MoveableController.WaterShadesController != null)
        {
            // Started without waiting, so the shade runs alongside the slide.
            StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
        }
        foreach (MultipleSpritesController spriteController in MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>())
        {
            spriteController.GoToNextSprite(MoveDuration);
        }
        gameView.SoundManager.PlaySwimSound();
        Vector3 scaleUp = MoveableController.SpritesTransform.localScale * 1.1f;
        // Two yoyo loops, each over half of MoveDuration, go up and come back, so the pulse ends
        // at the starting scale when the slide ends. With MoveDuration 0.4 that is 0.2 up and 0.2
        // back.
        Tween scaleTween = MoveableController.SpritesTransform.DOScale(scaleUp, MoveDuration / 2.0f).SetLoops(2, LoopType.Yoyo);

        Vector3 forseenPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
             MoveableController.Item.Width,
             MoveableController.Item.Height,
             MoveableController.ForseenCoordinates,
             MoveableController.ForseenDirection
            );
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(forseenPosition, MoveDuration)
                                    .SetEase(Ease.InOutExpo);

        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        if (comparison != DirectionComparisonEnum.Same)
        {
            float rotateDuration = Rotate90Duration;
            if (comparison == DirectionComparisonEnum.Reverse)
            {
                rotateDuration = Rotate180Duration;
            }
            Tween rotateTween;
            // Sets absolute Z angles: Left 90, Right -90, Down 180, anything else 0. Only
            // SpritesTransform turns, so the slide of GlobalTransform is unaffected.
            switch (MoveableController.ForseenDirection)
            {
                case DirectionEnum.Left:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 90), rotateDuration);
                    break;
                case DirectionEnum.Right:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, -90), rotateDuration);
                    break;
                case DirectionEnum.Down:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 180), rotateDuration);
                    break;
                default:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 0), rotateDuration);
                    break;
            }
            // The slide and pulse are already running, and these waits in a row hold the coroutine
            // until all of them are done.
            yield return rotateTween.WaitForCompletion();
        }
        yield return moveTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();
    }

    /// <summary>
    /// Throws on None. Otherwise the path-finding behaviour gives an offset from the current
    /// heading to nextDirection and reports existsAlternative, with forceAlternative passed
    /// through. Offset (0,1) from (2,3) gives (2,4), and no offset gives null.
    /// </summary>
    public virtual TileCoordinates GetForseenCoordinatesWhenMovingInDirection(int currentMove, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
    {
        existsAlternative = false;
        if (nextDirection == DirectionEnum.None)
        {
            throw new System.Exception("GetNextCoordinatesWhenMovingInDirection cannot be called with DirectionEnum equal to None");
        }

        TileCoordinates transformation = _pathFindingBehaviour.GetTransformationToGoToNextDirection(Moveable.CurrentDirection, nextDirection, out existsAlternative, forceAlternative);

        if (transformation != null)
        {
            return Moveable.CurrentCoordinates + transformation;
        }
        return null;
    }

    #endregion // Movement execution
}
