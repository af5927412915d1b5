/*
 * Drives a pool-bound NPC through a fixed turn-based cycle: it waits, jumps, bombs the water, then
 * swims back, and climbs out if it reaches the pool edge. A private state value carries the cycle.
 * The turn-ended handler, EndMove and ForseeForceOnOutOfPool advance it, and
 * DoWaitAnimationMoveToForseen reads it to pick the tweens for each move. The controller's
 * completed-move count is the other clock: the first two moves are the jump and the bomb, after
 * which the NPC drops to one move per turn, emits three waves and reverses direction. Reaching the
 * pool edge switches to the climb-out animation, and at the next turn end the object is swapped
 * for the plain bomber boy prefab facing back.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// GetOutDuration sets the total length of the climb-out animation in seconds. _bomberBoyState is
/// serialized, so Unity keeps it with the object's data, but it is hidden from the Inspector. Its
/// default enum value is the one the turn-ended handler treats as ready to jump.
/// </summary>
public class MoveableNPCBomberBoyBehaviour : MoveableNPCBehaviour
{
    #region Fields

    // Duration of the animation when getting out
    [Header("Bomber Boy Properties")]
    [Range(0, 2)]
    public float GetOutDuration = 0.1f;

    // Internal Bomber Boy state management
    [HideInInspector]
    [SerializeField]
    private NPCBomberBoyStateEnum _bomberBoyState;

    #endregion

    /// <summary>
    /// Restores the turn-ended subscription when the object is enabled with a controller already
    /// assigned. The base OnEnable is not called here.
    /// </summary>
    public override void OnEnable()
    {
        if (MoveableController != null)
        {
            RegisterNPCController();
        }
    }

    /// <summary>
    /// Order matters: the handler is removed from the controller held before the base swap and
    /// added to the one held after it. This way the previous controller's event stops calling this
    /// NPC.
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
    /// Runs on every turn end of the controller but acts only when the NPC skips no turns
    /// (SkipXTurns is 0).
    /// </summary>
    private void Moveable_OnTurnEnded(object sender, EventArgs e)
    {
        if (MoveableController.Item.SkipXTurns == 0)
        {
            // Bomber boy has stopped, ask him to jump
            if (_bomberBoyState == default(NPCBomberBoyStateEnum))
            {
                // On a turn end in the default state, every child sprite steps one frame and the
                // jump is armed, so the next move plays the WillJump animation. The two checks run
                // in sequence, so a state just set to WillJump does not fall into the GettingOut
                // branch.
                MultipleSpritesController[] spriteControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in spriteControllers)
                {
                    spriteController.GoToNextSprite(MoveDuration);
                }
                _bomberBoyState = NPCBomberBoyStateEnum.WillJump;
            }

            // Bomber boy is getting out of the water, ask him to swap back
            if (_bomberBoyState == NPCBomberBoyStateEnum.GettingOut)
            {
                // After the climb-out animation, this object is replaced by the bomber boy prefab
                // at the same coordinates, facing the reverse of its current direction.
                MoveableController.UpdatePrefabAtNewCoordinatesAndDirection(ScriptableObjectsManager.PrefabLibrary.NPCBomberBoyPrefab, MoveableController.CurrentCoordinates, GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.Reverse));
            }
        }
    }

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();

        // The jump-then-bomb pair relies on two moves per turn by default and on pool awareness.
        // Any other setting is rejected with an exception.
        if (IsPoolAware == false || NbMovesPerTurnByDefault != 2)
        {
            throw new Exception("EDITOR RULE VIOLATION: Do not change defaut MoveableNPCBomberBoyBehaviour values");
        }
    }

    public override void EndMove()
    {
        // The completed-move count picks the next state. After the first move (the jump), the next
        // move is the bomb. After the second, the NPC slows to one move per turn, is set to swim
        // back and sends out waves. Later counts leave the state unchanged, so it stays
        // WillSwimBack and animates through the default swimming branch.
        switch (MoveableController.NbCompletedMoves)
        {
            case 1:
                _bomberBoyState = NPCBomberBoyStateEnum.WillBomb;
                break;

            case 2:
                MoveableController.UpdateNbMovesPerTurn(1);
                _bomberBoyState = NPCBomberBoyStateEnum.WillSwimBack;
                EmitWaves();
                break;
        }

        base.EndMove();
    }

    /// <summary>
    /// Spawns three wave objects on the NPC's tile through the controller's pool emitter. One
    /// follows the current direction, one is turned clockwise and one counter-clockwise; none goes
    /// backwards.
    /// </summary>
    private void EmitWaves()
    {
        TiledItem item = new TiledItem(new Entity(ScriptableObjectsManager.PrefabLibrary.MomoBomberBoyWavePrefab, EntityTypeEnum.Object), "1x1_Game_62", MoveableController.CurrentCoordinates, 1, 1, MoveableController.CurrentDirection, false);
        PoolObject poolObject = new PoolObject(item);
        MoveableController.EmitPoolObject(poolObject);

        item = new TiledItem(new Entity(ScriptableObjectsManager.PrefabLibrary.MomoBomberBoyWavePrefab, EntityTypeEnum.Object), "1x1_Game_62", MoveableController.CurrentCoordinates, 1, 1, GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.ClockWise), false);
        poolObject = new PoolObject(item);
        MoveableController.EmitPoolObject(poolObject);

        item = new TiledItem(new Entity(ScriptableObjectsManager.PrefabLibrary.MomoBomberBoyWavePrefab, EntityTypeEnum.Object), "1x1_Game_62", MoveableController.CurrentCoordinates, 1, 1, GameDataHelper.TransformDirection(MoveableController.CurrentDirection, DirectionComparisonEnum.CounterClockWise), false);
        poolObject = new PoolObject(item);
        MoveableController.EmitPoolObject(poolObject);
    }

    /// <summary>
    /// On the move after the bomb (two moves completed), the NPC turns around and heads back the
    /// way it came. Otherwise the base path choice applies.
    /// </summary>
    protected override DirectionEnum GetAutoNextDirection(int currentMove)
    {
        if (MoveableController.NbCompletedMoves == 2)
        {
            return GameDataHelper.TransformDirection(Moveable.CurrentDirection, DirectionComparisonEnum.Reverse);
        }

        return base.GetAutoNextDirection(currentMove);
    }

    /// <summary>
    /// Leaving the pool is allowed only once the jump and the bomb are done; before that it is a
    /// level-design error. Setting GettingOut here makes the next animation the climb-out and makes
    /// the next turn end swap the prefab.
    /// </summary>
    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        if (MoveableController.NbCompletedMoves < 2)
        {
            throw new Exception("LEVEL DESIGN RULE VIOLATION : A Bomber Boy must never reach out the border of the pool while bombing (= first 2 moves). Incriminated : " + gameObject.name);
        }

        _bomberBoyState = NPCBomberBoyStateEnum.GettingOut;
    }

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        // Any tween still running on either transform is stopped first, so the new tweens below do
        // not compete with it.
        MoveableController.SpritesTransform.DOKill();
        MoveableController.GlobalTransform.DOKill();

        switch (_bomberBoyState)
        {
            case NPCBomberBoyStateEnum.WillJump:
                // When jumping
                Vector3 localPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The move tween and the two-step sprite sequence start together, and the
                // coroutine waits only on the move.
                Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(localPosition, MoveDuration).SetEase(Ease.InOutExpo);

                MultipleSpritesController[] spritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in spritesControllers)
                {
                    spriteController.PlaySequence(2, MoveDuration);
                }

                yield return moveTween.WaitForCompletion();
                break;

            case NPCBomberBoyStateEnum.WillBomb:
                // When getting in the bomb effect
                Vector3 bombLocalPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                Tween bombMoveTween = MoveableController.GlobalTransform.DOLocalMove(bombLocalPosition, MoveDuration).SetEase(Ease.InOutExpo);

                MultipleSpritesController[] bombSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in bombSpritesControllers)
                {
                    spriteController.GoToNextSprite(MoveDuration);
                }

                gameView.SoundManager.PlayBomberboySound();
                // The splash is created as a child of the NPC with its local coordinates kept, so
                // it appears on the NPC and moves with it.
                GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.SplashParticleSystem, MoveableController.GlobalTransform, false);

                // The screen shake starts only after the landing and runs on its own; this
                // coroutine does not wait for it.
                yield return bombMoveTween.WaitForCompletion();
                StartCoroutine(gameView.DoAnimationShakeGameZone());
                break;

            case NPCBomberBoyStateEnum.GettingOut:
                // When getting out
                MultipleSpritesController[] getOutSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in getOutSpritesControllers)
                {
                    // The sprite sequence spans the whole GetOutDuration while the two hops below
                    // play.
                    spriteController.PlaySequence(2, GetOutDuration);
                }

                // get out of the water with style
                Vector3 unreachableDestination = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                // The forseen tile lies outside the pool, so the NPC travels only part of the way.
                // It reaches 33% in the first 20% of GetOutDuration, then waits 40% and reaches
                // 80% over the last 40%. With the default 0.1 s this is 0.02 s + 0.04 s pause +
                // 0.04 s = 0.1 s in total.
                Vector3 getOutLocalPosition = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.33f);
                Tween getOutMoveTween = MoveableController.GlobalTransform.DOLocalMove(getOutLocalPosition, GetOutDuration * 0.2f).SetEase(Ease.OutQuad);
                yield return getOutMoveTween.WaitForCompletion();

                getOutLocalPosition = Vector3.Lerp(GameDataHelper.GetPositionFromTiledItem(MoveableController.Item), unreachableDestination, 0.8f);
                getOutMoveTween = MoveableController.GlobalTransform.DOLocalMove(getOutLocalPosition, GetOutDuration * 0.4f).SetDelay(GetOutDuration * 0.4f);
                yield return getOutMoveTween.WaitForCompletion();
                break;

            // Swimming, including WillSwimBack: the shade ripples, a sprite step, the swim sound
            // and a scale tween all start together.
            default:
                // When swimming
                if (MoveableController.WaterShadesController != null)
                {
                    StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2));
                }

                MultipleSpritesController[] swimSpritesControllers = MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>();
                foreach (MultipleSpritesController spriteController in swimSpritesControllers)
                {
                    spriteController.GoToNextSprite(MoveDuration);
                }

                gameView.SoundManager.PlaySwimSound();

                // The scale target is 1 plus the controller's rearrange offset; for example, an
                // offset of 0.1 grows the sprites to 1.1. This tween runs beside the rotation and
                // the move and is awaited last.
                float scale = 1 + MoveableController.OffsetScaleRearrange;
                Tween scaleTween = MoveableController.SpritesTransform.DOScale(scale, MoveDuration);

                // Rotate the Bomber Boy in direction
                DirectionComparisonEnum dirCompResult = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
                // Turns are animated in place before moving. Quarter turns use Rotate90Duration
                // and reversals use Rotate180Duration, and the move tween is created only after
                // the rotation completes.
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
                Vector3 swimLocalPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
                Tween swimMoveTween = MoveableController.GlobalTransform.DOLocalMove(swimLocalPosition, MoveDuration).SetEase(Ease.InOutExpo);

                yield return swimMoveTween.WaitForCompletion();

                yield return scaleTween.WaitForCompletion();
                break;
        }
    }

    /// <summary>
    /// Rearrange-only steps show no animation for the bomber boy; the coroutine just waits one
    /// frame.
    /// </summary>
    protected override IEnumerator DoWaitAnimationRearrangeOnly()
    {
        yield return null;
    }
}
