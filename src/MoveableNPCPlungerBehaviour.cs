/*
 * Drives a pool NPC that plunges through five scripted moves before becoming an ordinary swimmer,
 * and climbs out if it later reaches the pool edge. A private state value (spotting, plunging,
 * swimming, getting out) is advanced by the turn-ended handler, EndMove and
 * ForseeForceOnOutOfPool. DoWaitAnimationMoveToForseen reads that state to choose the tweens for
 * each move. The controller's completed-move count schedules the changes: two moves per turn after
 * move 3, threat level 0 and obstacle dodging after move 4, and one move per turn on the swimmer
 * layer after move 5. Leaving the pool sets the climb-out animation, and at the next turn end the
 * object is swapped for the plain plunger prefab facing back.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// GetOutDuration is the total length of the climb-out animation in seconds. _plungerState is
/// serialized, so Unity keeps it with the object's data, but it is hidden from the Inspector.
/// </summary>
public class MoveableNPCPlungerBehaviour : MoveableNPCBehaviour
{
    #region Fields

    // Duration of the animation when getting out
    [Header("Plunger Properties")]
    [Range(0, 2)]
    public float GetOutDuration = 0.1f;

    // Internal Plunger state management
    [HideInInspector]
    [SerializeField]
    private PlungerStateEnum _plungerState;

    #endregion

    /// <summary>
    /// Restores the turn-ended subscription on enable when a controller is already assigned; the
    /// base OnEnable is not called.
    /// </summary>
    public override void OnEnable()
    {
        if (MoveableController != null)
        {
            RegisterNPCController();
        }
    }

    /// <summary>
    /// Unsubscribing before the base swap and subscribing after it moves the turn-ended handler
    /// from the previous controller to the new one.
    /// </summary>
    public override void SetNPCController(NPCController controller)
    {
        UnregisterNPCController();
        base.SetNPCController(controller);
        RegisterNPCController();
    }

    private void UnregisterNPCController()
    {
        if (MoveableController != null)
        {
            MoveableController.OnTurnEndedEvent -= Moveable_OnTurnEnded;
        }
    }

    private void RegisterNPCController()
    {
        if (MoveableController != null)
        {
            // Register to turn ended event
            MoveableController.OnTurnEndedEvent += Moveable_OnTurnEnded;
        }
    }

    /// <summary>
    /// Acts only on turn ends where the NPC skips no turns. A spotting plunger steps its sprites
    /// one frame and arms the plunge. A plunger that has climbed out is replaced by the plunger
    /// prefab facing the reverse of its current direction.
    /// </summary>
    private void Moveable_OnTurnEnded(object sender, EventArgs e)
    {
        if (MoveableController.Item.SkipXTurns == 0)
        {
            if (_plungerState == PlungerStateEnum.Spotting)
            {
                MultipleSpritesController[] spriteControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in spriteControllers)
                {
                    spriteController.GoToNextSprite(MoveDuration);
                }
                _plungerState = PlungerStateEnum.WillPlung;
            }

            // Plunger is getting out of the water, ask him to swap back
            if (_plungerState == PlungerStateEnum.GettingOut)
            {
                MoveableController.UpdatePrefabAtNewCoordinatesAndDirection(ScriptableObjectsManager.PrefabLibrary.NPCPlungerPrefab, MoveableController.CurrentCoordinates, GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.Reverse));
            }
        }
    }

    /// <summary>
    /// Reaching the edge during the five plunge moves is a level-design error. After that, the
    /// plunger stops receiving Molus and is drawn on the layer above swimmers for the climb-out,
    /// which the next animation and the next turn end act on.
    /// </summary>
    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        if (MoveableController.NbCompletedMoves < 5)
        {
            throw new Exception("LEVEL DESIGN RULE VIOLATION : A Plunger must never reach out the border of the pool while plunging (= first 5 moves). Incriminated : " + gameObject.name);
        }

        MoveableController.Item.CanReceiveMolus = false;
        MoveableController.MainSpriteRenderer.sortingLayerName = ScriptableObjectsManager.Settings.OverSwimmerSortingLayer;
        _plungerState = PlungerStateEnum.GettingOut;
    }

    public override void EndMove()
    {
        // Completed-move schedule: after 3 moves the plunger takes two moves per turn. After 4 it
        // has threat level 0, stops ignoring corners, tries a new direction on lines, static
        // characters and static floating objects, and can receive Molus again. After 5 it takes
        // one move per turn, returns to the swimmer layer and swims normally. Other counts change
        // nothing.
        switch (MoveableController.NbCompletedMoves)
        {
            case 3:
                MoveableController.UpdateNbMovesPerTurn(2);
                break;

            case 4:
                MoveableController.Item.ThreatLevel = 0;
                _ignoreCorners = false;
                _onLines = PathFindingOnObstacleEnum.AttemptNewDirection;
                _onStaticCharacters = PathFindingOnObstacleEnum.AttemptNewDirection;
                _onStaticFloatingObjects = PathFindingOnObstacleEnum.AttemptNewDirection;
                MoveableController.Item.CanReceiveMolus = true;
                break;

            case 5:
                MoveableController.UpdateNbMovesPerTurn(1);
                MoveableController.MainSpriteRenderer.sortingLayerName = ScriptableObjectsManager.Settings.SwimmerSortingLayer;
                _plungerState = PlungerStateEnum.Swimming;
                break;
        }
        base.EndMove();
    }

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Stops running tweens on both transforms so the new ones start from where the NPC is now.
        MoveableController.SpritesTransform.DOKill();
        MoveableController.GlobalTransform.DOKill();

        switch (_plungerState)
        {
            case PlungerStateEnum.WillPlung:
                // When plunging
                Vector3 localPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(localPosition, MoveDuration).SetEase(Ease.InOutExpo);

                MultipleSpritesController[] spritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in spritesControllers)
                {
                    spriteController.GoToNextSprite(MoveDuration);
                }

                // Only the plunge move that starts with two completed moves plays the sound and
                // the splash, and after landing the screen shake.
                if (MoveableController.NbCompletedMoves == 2)
                {
                    gameView.SoundManager.PlayPlungerSound();
                    GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.SplashParticleSystem, MoveableController.GlobalTransform, false);
                }

                // A plunge must go straight, so any change of facing is a level-design error. This
                // is checked after the move tween has already started.
                if (GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction) != DirectionComparisonEnum.Same)
                {
                    throw new Exception("LEVEL DESIGN RULE VIOLATION : A Plunger must never Attempt New Direction on Obstacles while plunging (= first 5 moves). Incriminated : " + gameObject.name);
                }

                // When more than 3 moves are completed, the sprites also slide to the rearrange
                // offset. This tween runs alongside the move for the same MoveDuration, so
                // awaiting it first does not lengthen the step.
                if (MoveableController.NbCompletedMoves > 3)
                {
                    // Add offset to sprites transform
                    Vector3 plungeOffset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
                    Tween plungeOffsetTween = MoveableController.SpritesTransform.DOLocalMove(plungeOffset, MoveDuration).SetEase(Ease.InOutExpo);
                    yield return plungeOffsetTween.WaitForCompletion();
                }

                yield return moveTween.WaitForCompletion();

                if (MoveableController.NbCompletedMoves == 2)
                {
                    StartCoroutine(gameView.DoAnimationShakeGameZone());
                }
                break;

            case PlungerStateEnum.GettingOut:
                // When getting out
                MultipleSpritesController[] getOutSpriteControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in getOutSpriteControllers)
                {
                    spriteController.PlaySequence(2, GetOutDuration);
                }

                // get out of the water with style
                Vector3 unreachableDestination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The target tile lies outside the pool, so the plunger stops short. It reaches
                // 33% of the way in 35% of GetOutDuration, then after a 10% pause reaches 66% over
                // the last 55%. With the default 0.1 s this is 0.035 s + 0.01 s + 0.055 s = 0.1 s.
                Vector3 localMove = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.33f);
                Tween getOutTween = MoveableController.GlobalTransform.DOLocalMove(localMove, GetOutDuration * 0.35f).SetEase(Ease.OutQuad);
                yield return getOutTween.WaitForCompletion();

                localMove = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.66f);
                getOutTween = MoveableController.GlobalTransform.DOLocalMove(localMove, GetOutDuration * 0.55f).SetDelay(GetOutDuration * 0.1f);
                yield return getOutTween.WaitForCompletion();
                break;

            // Swimming and any other state: shade ripples, the swim sound, a scale tween and a
            // delayed sorting-order change all start together. No sprite frame is advanced here.
            case PlungerStateEnum.Swimming:
            default:
                // When swimming
                if (MoveableController.WaterShadesController != null)
                {
                    StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2));
                }

                gameView.SoundManager.PlaySwimSound();

                float scale = 1 + MoveableController.OffsetScaleRearrange;
                Tween scaleTween = MoveableController.SpritesTransform.DOScale(scale, MoveDuration);

                // The sorting-order coroutine gets MoveDuration scaled by the settings factor; for
                // example, 0.5 × 0.4 s = 0.2 s.
                StartCoroutine(DoAnimateSortingOrderRearrange(MoveDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

                // Rotate the plunger in direction
                DirectionComparisonEnum dirCompResult = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
                // Turns happen in place before the move: quarter turns take Rotate90Duration and
                // reversals take Rotate180Duration.
                if (dirCompResult != DirectionComparisonEnum.Same)
                {
                    float duration = Rotate90Duration;

                    if (dirCompResult == DirectionComparisonEnum.Reverse)
                    {
                        duration = Rotate180Duration;
                    }

                    Tween rotateTween;
                    // Absolute Z angles per facing: Left 90, Right -90, Down 180, anything else 0.
                    switch (MoveableController.ForseenDirection)
                    {
                        case DirectionEnum.Left:
                            rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 90), duration);
                            break;

                        case DirectionEnum.Right:
                            rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, -90), duration);
                            break;

                        case DirectionEnum.Down:
                            rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 180), duration);
                            break;

                        default:
                            rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0, 0, 0), duration);
                            break;
                    }

                    yield return rotateTween.WaitForCompletion();
                }

                // Move to new position
                Vector3 swimDestination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The tile move and the sprite offset run in parallel over MoveDuration, and the
                // scale tween started above is awaited last.
                Tween swimTween = MoveableController.GlobalTransform.DOLocalMove(swimDestination, MoveDuration).SetEase(Ease.InOutExpo);

                // Add offset to sprites transform
                Vector3 offset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
                Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(offset, MoveDuration).SetEase(Ease.InOutExpo);

                yield return swimTween.WaitForCompletion();
                yield return offsetTween.WaitForCompletion();

                yield return scaleTween.WaitForCompletion();
                break;
        }
    }

    /// <summary>
    /// Rearrange-only steps animate through the base version only while swimming. While spotting,
    /// plunging or getting out, the coroutine just waits one frame.
    /// </summary>
    protected override IEnumerator DoWaitAnimationRearrangeOnly()
    {
        if (_plungerState == PlungerStateEnum.Swimming)
        {
            yield return base.DoWaitAnimationRearrangeOnly();
        }
        else
        {
            yield return null;
        }
    }
}
