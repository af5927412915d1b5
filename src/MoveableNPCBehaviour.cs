/*
 * Base animation and rule-checking layer for pool creatures driven by an NPCController. DoWaitMove
 * reads the controller's forecast (whether the move completes, the target coordinates, the
 * bounce-back type) and runs one of four animation coroutines. It then commits the forecast to the
 * item and stores the rearrange values as the item's visual offsets. The animations split work
 * between GlobalTransform, which carries the tile position, and SpritesTransform, which carries
 * rotation, scale and the rearrange offset; each animation first kills tweens on both. The
 * ground-obstacle hooks throw when Stop or Force is configured, so subclasses choosing those must
 * override them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MoveableNPCBehaviour : AbstractMoveableAIBaseBehaviour
{

    #pragma warning disable
    [HideInInspector][SerializeField]
    private NPCController _moveableController;
    #pragma warning restore

    /// <summary>
    /// The NPCController that serves as the IMoveable interface. Need reference as it is more precise in overrides.
    /// </summary>
    protected virtual NPCController MoveableController
    {
        get
        {
            return _moveableController;
        }
    }


    public virtual void SetNPCController(NPCController controller)
    {
        _moveableController = controller;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The reference is still set while base.OnDestroy runs and is dropped only afterwards.
        SetNPCController(null);
    }

    protected override void CheckRulesConsistency()
    {
        if (MoveableController == null)
        {
            throw new System.Exception("A MoveableNPCBehaviour has a MoveableController null. Incriminated : " + this.name);
        }
        if (IsPoolAware && !IgnoreGroundType)
        {
            // Ground type is read for a single tile, so a pool-aware behaviour that uses ground
            // types must be 1x1; a 2x1 item throws here.
            if (MoveableController.Item.Width > 1 || MoveableController.Item.Height > 1)
            {
                throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that do not IgnoreGroundType cannot have a size different from 1x1, otherwise we don't know which ground tile should be considered. Incriminated : " + this.gameObject.name);
            }
        }
        base.CheckRulesConsistency();
    }

    public override IMoveable Moveable
    {
        get
        {
            // Returns the field directly rather than the virtual MoveableController property, so
            // overriding that property does not change what Moveable yields.
            return _moveableController;
        }
    }

    public override IEnumerator DoWaitMove(GameView gameView)
    {
        // There are four outcomes. With no completed move, the item only rearranges. A completed
        // move with null target coordinates stays put. A target with a bounce-back type bounces
        // and leaves the item's coordinates unchanged. Otherwise the item moves.
        if (MoveableController.WillCompleteMove)
        {
            //Normal movement. Unless override has modified it

            if (MoveableController.ForseenCoordinates != null)
            {
                //Normal movement to a valid position
                if (MoveableController.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None)
                {
                    yield return StartCoroutine(DoWaitAnimationMoveToForseen(gameView));

                    // Committed only after the animation, because DoWaitAnimationMoveToForseen
                    // compares ForseenDirection with the still-old Item.Direction to decide on and
                    // time the rotation; assigning first would always compare as Same.
                    MoveableController.Item.Coordinates = MoveableController.ForseenCoordinates;
                    MoveableController.Item.Direction = MoveableController.ForseenDirection;
                }
                else
                {
                    yield return StartCoroutine(DoWaitAnimationBounceBack(gameView));
                }
            }
            else
            {   
                yield return StartCoroutine(DoWaitAnimationStayPut(gameView));
            }
        }
        else
        {
            yield return StartCoroutine(DoWaitAnimationRearrangeOnly());
        }

        //At the very end, reset visual offsets 
        MoveableController.Item.VisualSortingOrderOffset = MoveableController.SortingOrderRearrange;
        // Runs after every branch. DoAnimateSortingOrderRearrange checks against
        // VisualSortingOrderOffset when started, which is always before this line, so it compares
        // with the previous offset.
        MoveableController.Item.VisualPositionOffset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange);
        MoveableController.Item.VisualScaleOffset = new Vector3(MoveableController.OffsetScaleRearrange, MoveableController.OffsetScaleRearrange);
    }

    protected virtual IEnumerator DoWaitAnimationStayPut(GameView gameView)
    {
        //Kill old tweens
        MoveableController.SpritesTransform.DOKill(false);
        MoveableController.GlobalTransform.DOKill(false);

        //Sprites growing bump
        foreach (MultipleSpritesController controller in MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>())
        {
            controller.GoToNextSprite(StayPutDuration);
        }

        // The bump peak is relative to the current sprite scale, while the return goes to the
        // uniform scale 1 + OffsetScaleRearrange. For example, StayPutBumpScale 1.2 on scale 1
        // reaches 1.2 and then returns to 1 when the offset is 0. Each half takes half of
        // StayPutDuration.
        Vector3 finalScaleBumped = MoveableController.SpritesTransform.localScale * StayPutBumpScale;
        float finalScaleRegular = 1 + MoveableController.OffsetScaleRearrange;

        Sequence bumpSequence = DOTween.Sequence();
        bumpSequence.Append(MoveableController.SpritesTransform.DOScale(finalScaleBumped, StayPutDuration / 2f));
        bumpSequence.Append(MoveableController.SpritesTransform.DOScale(finalScaleRegular, StayPutDuration / 2f));

        //Move position
        Vector3 finalPosition = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
        // This offset move uses MoveDuration, not StayPutDuration, so the waits below last until
        // the longer of the two has ended.
        Tween moveTween = MoveableController.SpritesTransform.DOLocalMove(finalPosition, MoveDuration).SetEase(Ease.InOutExpo);

        //Sorting order change
        StartCoroutine(DoAnimateSortingOrderRearrange(StayPutDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

        //Check for end of animation
        yield return moveTween.WaitForCompletion();
        yield return bumpSequence.WaitForCompletion();
    }

    protected virtual IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        //Kill old tweens
        MoveableController.SpritesTransform.DOKill(false);
        MoveableController.GlobalTransform.DOKill(false);
        
        if (MoveableController.WaterShadesController != null)
        {
            StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
        }

        //Sprites next index
        foreach (MultipleSpritesController controller in MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>())
        {
            controller.GoToNextSprite(MoveDuration);
        }

        gameView.SoundManager.PlaySwimSound();

        //Scale change
        float finalScale = 1 + MoveableController.OffsetScaleRearrange;
        Tween scaleTween = MoveableController.SpritesTransform.DOScale(finalScale, MoveDuration);

        //Move position
        Vector3 finalPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
        // The tile position goes on GlobalTransform, while the offset, scale and rotation tween
        // SpritesTransform, so the concurrent tweens act on different transforms.
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(finalPosition, MoveDuration).SetEase(Ease.InOutExpo);

        //Move offset
        Vector3 finalPositionOffset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
        Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(finalPositionOffset, MoveDuration).SetEase(Ease.InOutExpo);

        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        // A reversal uses the 180-degree duration. The target z angle depends only on the new
        // direction (Left 90, Right -90, Down 180, otherwise 0) and is applied to the sprites, not
        // the whole object.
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
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0f, 0f, 90f), rotateDuration, RotateMode.Fast);
                    break;
                case DirectionEnum.Right:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0f, 0f, -90f), rotateDuration, RotateMode.Fast);
                    break;
                case DirectionEnum.Down:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0f, 0f, 180f), rotateDuration, RotateMode.Fast);
                    break;
                default:
                    rotateTween = MoveableController.SpritesTransform.DORotate(new Vector3(0f, 0f, 0f), rotateDuration, RotateMode.Fast);
                    break;
            }

            yield return rotateTween.WaitForCompletion();
        }

        //Sorting order change
        StartCoroutine(DoAnimateSortingOrderRearrange(MoveDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

        //Check for end of animation, after waiting for rotation as well
        yield return moveTween.WaitForCompletion();
        yield return offsetTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();
    }

    /// <summary>
    /// Override this method to bump back the NPC to its original place.
    /// </summary>
    protected virtual IEnumerator DoWaitAnimationBounceBack(GameView gameView)
    {
        //Kill old tweens
        MoveableController.SpritesTransform.DOKill(false);
        MoveableController.GlobalTransform.DOKill(false);

        Vector3 startPos = MoveableController.GlobalTransform.localPosition;
        float moveDuration = ScriptableObjectsManager.Settings.AnimationBounceBackMoveDuration;

        //Move pos
        Vector3 finalMove = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
        // Goes a quarter of the way toward the blocked target: starting at (0,0) toward (1,0), it
        // stops at (0.25,0).
        Vector3 currentMove = MoveableController.GlobalTransform.localPosition + ((finalMove - MoveableController.GlobalTransform.localPosition)*0.25f) ;
        MoveableController.GlobalTransform.DOLocalMove(currentMove, moveDuration).SetEase(Ease.InOutExpo);

        //Scale squish
        float squishDuration = ScriptableObjectsManager.Settings.AnimationBounceBackScaleDuration;
        Vector3 finalSquishScale = MoveableController.SpritesTransform.localScale;
        finalSquishScale = new Vector3(1.5f * finalSquishScale.x, 0.5f * finalSquishScale.y, finalSquishScale.z);
        // Starts halfway through the forward move. A two-loop Yoyo stretches x by 1.5 and flattens
        // y to 0.5, then returns, taking squishDuration in total.
        Tween squishTween = MoveableController.SpritesTransform.DOScale(finalSquishScale, squishDuration/2f).SetLoops(2, LoopType.Yoyo).SetDelay(moveDuration/2f);

        foreach (MultipleSpritesController controller in MoveableController.SpritesTransform.GetComponentsInChildren<MultipleSpritesController>())
        {
            controller.GoToNextSprite(MoveDuration);
        }

        gameView.SoundManager.PlayNPCHitSound(2.5f);

        //Rebound
        Tween reboundTween = MoveableController.GlobalTransform.DOLocalMove(startPos, moveDuration)
            .SetEase(Ease.InOutExpo)
            .SetDelay(moveDuration + squishDuration).SetEase(Ease.OutExpo);

        //Wait for end of animation before doing next movement (stay back at original position)
        yield return reboundTween.WaitForCompletion();

        //Sorting order change
        StartCoroutine(DoAnimateSortingOrderRearrange(moveDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

        //Particle system 
        GameObject particle = GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem);
        particle.transform.SetParent(gameView.PoolLayer.transform, false);
        particle.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
        particle.transform.localPosition = startPos;

        ParticleSystem particleSystem = particle.GetComponent<ParticleSystem>();
        particleSystem.SetEmissionRateOverTime(particleSystem.GetEmissionRateOverTime()*0.6f);

        //Rescale effect
        float rescaleDelay = 1f + Random.Range(0f, 1f);
        
        Vector3 finalRescaleScale = particle.transform.localScale;
        particle.transform.localScale = Vector3.zero;

        float particleBonusStayDuration = 0.8f;
        // Scale goes from zero to the prefab scale between 0.6 s and 0.8 s, then from 0.8 s
        // shrinks to zero over 1.8 to 2.8 s with InCirc.
        particle.transform.DOScale(finalRescaleScale, 0.2f).SetDelay(particleBonusStayDuration-0.2f);
        particle.transform.DOScale(0f, rescaleDelay + particleBonusStayDuration).SetDelay(particleBonusStayDuration).SetEase(Ease.InCirc);
    }

    /// <summary>
    /// Local move, without any other animation. Used by ForseeRearrange, that may not have any move or no ForseenCoordinates.
    /// </summary>
    protected virtual IEnumerator DoWaitAnimationRearrangeOnly()
    {
        //Kill old tweens
        MoveableController.SpritesTransform.DOKill(false);
        MoveableController.GlobalTransform.DOKill(false);

        //Scale change
        float finalScale = 1 + MoveableController.OffsetScaleRearrange;
        Tween scaleTween = MoveableController.SpritesTransform.DOScale(finalScale, MoveDuration);

        //Move position
        Vector3 finalPosition = GameDataHelper.GetPositionFromTiledItem(MoveableController.Item);
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(finalPosition, MoveDuration).SetEase(Ease.InOutExpo);

        //Move offset
        Vector3 finalPositionOffset = new Vector3(MoveableController.OffsetXRearrange, MoveableController.OffsetYRearrange, 0);
        Tween offsetTween = MoveableController.SpritesTransform.DOLocalMove(finalPositionOffset, MoveDuration).SetEase(Ease.InOutExpo);

        //Sorting order change
        StartCoroutine(DoAnimateSortingOrderRearrange(MoveDuration * ScriptableObjectsManager.Settings.SortingOrderChangeTimingComparedToDuration));

        //Check for end of animation
        yield return moveTween.WaitForCompletion();
        yield return offsetTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();
    }

    protected IEnumerator DoAnimateSortingOrderRearrange(float delay)
    {
        // Skipped when the rearrange order already equals the item's visual offset. Otherwise,
        // after the delay, the renderer order becomes the item's base order plus the rearrange
        // offset.
        if (MoveableController.SortingOrderRearrange != MoveableController.Item.VisualSortingOrderOffset)
        {
            yield return new WaitForSeconds(delay);
            MoveableController.MainSpriteRenderer.sortingOrder = (MoveableController.Item.SortingOrder + MoveableController.SortingOrderRearrange);
        }
    }

    protected override void ForseeStopByOutOfPool(GroundTypeEnum groundType)
    {
        if (IsPoolAware)
        {
            // For pool-aware behaviours, choosing Stop makes this base throw, so the subclass must
            // override it. With IgnoreGroundType, only _onOutOfPool is checked; otherwise the
            // three ground settings are checked. Behaviours that are not pool-aware do nothing.
            if (
                (IgnoreGroundType && _onOutOfPool == PathFindingOnObstacleEnum.Stop) ||
                (!IgnoreGroundType &&                    
                    (_onRaisedGround == PathFindingOnObstacleEnum.Stop ||
                    _onWildWaterGround == PathFindingOnObstacleEnum.Stop ||
                    _onWaterFloorGround == PathFindingOnObstacleEnum.Stop))
                )
            {
                throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBEhaviour that choose to Stop on Ground must override ForseeStopByOutOfPool method. Incriminated :" + this.gameObject.name);
            }
        }
    }


    protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
    {
        if (IsPoolAware)
        {
            // Same check as the Stop hook, for Force: any pool-aware setting of Force throws
            // unless a subclass overrides this method.
            if (
                (IgnoreGroundType && _onOutOfPool == PathFindingOnObstacleEnum.Force) ||
                (!IgnoreGroundType &&
                    (_onRaisedGround == PathFindingOnObstacleEnum.Force ||
                    _onWildWaterGround == PathFindingOnObstacleEnum.Force ||
                    _onWaterFloorGround == PathFindingOnObstacleEnum.Force))
                )
            {
                throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBEhaviour that choose to Force on Ground must override ForseeForceOnOutOfPool method. Incriminated :" + this.gameObject.name);
            }
        }
    }
}
