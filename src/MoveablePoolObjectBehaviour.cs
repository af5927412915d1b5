/*
 * Animates a pool object's planned move for one turn with DOTween tweens. Depending on what the
 * controller has worked out ahead of time, the object moves and turns to its new tile, bounces
 * back and drowns, or bumps in place. The new coordinates and direction are written to the item
 * only after a full move animation has finished. SetPoolObjectController must be called before
 * DoWaitMove, and Moveable exposes the same controller.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MoveablePoolObjectBehaviour : AbstractMoveableAIBaseBehaviour
{
	[HideInInspector]
	[SerializeField]
	protected PoolObjectController _moveableController = null;

	protected virtual PoolObjectController MoveableController => _moveableController;

	public override IMoveable Moveable => _moveableController;

	public virtual void SetPoolObjectController(PoolObjectController controller)
	{
		_moveableController = controller;
	}

	/// <summary>
	/// Does nothing unless WillCompleteMove is set. Null ForseenCoordinates means a stay-put bump,
	/// and a bounce back leaves the item's coordinates unchanged.
	/// </summary>
	public override IEnumerator DoWaitMove(GameView gameView)
	{
		if (MoveableController.WillCompleteMove)
		{
			if (MoveableController.ForseenCoordinates != null)
			{
				if (MoveableController.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None)
				{
					yield return StartCoroutine(DoWaitAnimationMoveToForseen(gameView));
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
	}

	protected virtual IEnumerator DoWaitAnimationStayPut(GameView gameView)
	{
		// Kills any running tweens on the transform so that they do not fight the new ones.
		MoveableController.GlobalTransform.DOKill();
		foreach (MultipleSpritesController multipleSpritesController in MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>())
		{
			multipleSpritesController.GoToNextSprite(StayPutDuration);
		}
		Vector3 endValue = MoveableController.GlobalTransform.localScale * StayPutBumpScale;
		// Two yoyo loops of half the duration each grow the object and then restore its scale,
		// taking StayPutDuration in total.
		yield return MoveableController.GlobalTransform.DOScale(endValue, StayPutDuration / 2f).SetLoops(2, LoopType.Yoyo).WaitForCompletion();
	}

	protected virtual IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
	{
		MoveableController.GlobalTransform.DOKill();
		foreach (MultipleSpritesController multipleSpritesController in MoveableController.GlobalTransform.GetComponentsInChildren<MultipleSpritesController>())
		{
			multipleSpritesController.GoToNextSprite(MoveDuration);
		}
		Vector3 newPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
		Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(newPosition, MoveDuration).SetEase(Ease.InOutExpo);
		DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
		// Rotation happens only when the direction changes. A reverse uses the longer 180-degree
		// duration, and the target z angle is absolute: 90 for Left, -90 for Right, 180 for Down
		// and 0 otherwise.
		if (comparison != DirectionComparisonEnum.Same)
		{
			float duration = Rotate90Duration;
			if (comparison == DirectionComparisonEnum.Reverse)
			{
				duration = Rotate180Duration;
			}
			Tween rotationTween;
			switch (MoveableController.ForseenDirection)
			{
			case DirectionEnum.Left:
				rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, 90f), duration);
				break;
			case DirectionEnum.Right:
				rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, -90f), duration);
				break;
			case DirectionEnum.Down:
				rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, 180f), duration);
				break;
			default:
				rotationTween = MoveableController.GlobalTransform.DORotate(new Vector3(0f, 0f, 0f), duration);
				break;
			}
			// The move tween is already running, so the rotation and the move play together, and
			// the wait ends when the longer of the two finishes.
			yield return rotationTween.WaitForCompletion();
		}
		yield return moveTween.WaitForCompletion();
	}

	protected virtual IEnumerator DoWaitAnimationBounceBack(GameView gameView)
	{
		MoveableController.GlobalTransform.DOKill();
		Vector3 startPos = MoveableController.GlobalTransform.localPosition;
		float bounceBackMoveDuration = ScriptableObjectsManager.Settings.AnimationBounceBackMoveDuration;
		Vector3 newPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
		// Goes a quarter of the way toward the target. For example, going from (0,0) toward (1,0)
		// stops at (0.25,0).
		Tween bounceBackMoveTween = MoveableController.GlobalTransform.DOLocalMove(MoveableController.GlobalTransform.localPosition + (newPosition - MoveableController.GlobalTransform.localPosition) * 0.25f, bounceBackMoveDuration).SetEase(Ease.InOutExpo);
		float bounceBackScaleDuration = ScriptableObjectsManager.Settings.AnimationBounceBackScaleDuration;
		Vector3 locScale = MoveableController.GlobalTransform.localScale;
		// A squash to 1.5 times the width and half the height.
		locScale = new Vector3(1.5f * locScale.x, 0.5f * locScale.y, locScale.z);
		// Starts halfway through the forward move, and the yoyo returns the object to its original
		// scale.
		Tween bounceBackScaleTween = MoveableController.GlobalTransform.DOScale(locScale, bounceBackScaleDuration / 2f).SetLoops(2, LoopType.Yoyo).SetDelay(bounceBackMoveDuration / 2f);
		gameView.SoundManager.PlayNPCHitSound(2.5f);
		// Waits for both the forward move and the squash before returning. The later SetEase call
		// decides the ease, which is OutExpo.
		Tween bounceBackBackTween = MoveableController.GlobalTransform.DOLocalMove(startPos, bounceBackMoveDuration).SetEase(Ease.InOutExpo).SetDelay(bounceBackMoveDuration + bounceBackScaleDuration).SetEase(Ease.OutExpo);
		yield return bounceBackBackTween.WaitForCompletion();
		// The drowning effect is created only after the return move and is not awaited, so the
		// coroutine ends while the effect is still playing.
		GameObject drowningParticleSystemGo = Object.Instantiate(ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem);
		drowningParticleSystemGo.transform.SetParent(gameView.PoolLayer.transform, false);
		// The integer overload gives a whole-degree angle from 0 to 359.
		drowningParticleSystemGo.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
		drowningParticleSystemGo.transform.localPosition = startPos;
		ParticleSystem drownEffect = drowningParticleSystemGo.GetComponent<ParticleSystem>();
		drownEffect.SetEmissionRateOverTime(drownEffect.GetEmissionRateOverTime() * 0.6f);
		// A value between 1 and 2 seconds.
		float drowningScaleDuration = 1f + Random.Range(0f, 1f);
		Vector3 originalLocalScale = drowningParticleSystemGo.transform.localScale;
		drowningParticleSystemGo.transform.localScale = Vector3.zero;
		float popDelay = 0.8f;
		// Pops in from zero over 0.2 s, ending at 0.8 s, and then shrinks to zero with InCirc over
		// the random duration plus 0.8 s.
		drowningParticleSystemGo.transform.DOScale(originalLocalScale, 0.2f).SetDelay(popDelay - 0.2f);
		drowningParticleSystemGo.transform.DOScale(Vector3.zero, drowningScaleDuration + popDelay).SetDelay(popDelay).SetEase(Ease.InCirc);
	}

	/// <summary>
	/// Being stopped at the pool's edge has no effect on a pool object.
	/// </summary>
	protected override void ForseeStopByOutOfPool(GroundTypeEnum groundType)
	{
	}

	/// <summary>
	/// Being forced out of the pool asks for the object to depop.
	/// </summary>
	protected override void ForseeForceOnOutOfPool(GroundTypeEnum groundType)
	{
		MoveableController.IsRequestingDepop = true;
	}
}
