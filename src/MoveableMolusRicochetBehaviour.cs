/*
 * Drives an object thrown across the pool in a fixed series of skips, with every decision keyed on
 * how many moves it has completed. EndMove slows it by lowering the moves allowed per turn. The
 * animation coroutine picks a per-hop scale, plays the throw sound on the first hop, adds splash
 * effects on chosen hops and stops the trail near the end.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MoveableMolusRicochetBehaviour : MoveableDepopablePoolObjectBehaviour
{

    //The Animation Scales
    private float[] animationScales = { 1.2f, 1.5f, 1f, 1.25f, 0.9f, 0.8f };


    public override void EndMove()
    {
        // At 3 completed moves the object drops to two moves per turn, and at 5 to one; every
        // other count keeps the current rate.
        switch (MoveableController.NbCompletedMoves)
        {
            case 3:
                MoveableController.Item.NbMovesPerTurn = 2;
                break;
            case 5:
                MoveableController.Item.NbMovesPerTurn = 1;
                break;
        }
        base.EndMove();
    }

    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        //Kill all previous tweens
        MoveableController.GlobalTransform.DOKill(false);

        if (MoveableController.NbCompletedMoves == 0)
        {
            gameView.SoundManager.PlayRicochetThrowSound();
        }

        float scaleAnimation = animationScales[MoveableController.NbCompletedMoves];

        //Scale change
        Tween scaleTween = MoveableController.GlobalTransform.DOScale(scaleAnimation, MoveDuration);

        //Move position
        Vector3 finalPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(MoveableController.Item.Width, MoveableController.Item.Height, MoveableController.ForseenCoordinates, MoveableController.ForseenDirection);
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(finalPosition, MoveDuration).SetEase(Ease.InOutExpo);

        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        

        //Check for end of animation
        yield return moveTween.WaitForCompletion();
        yield return scaleTween.WaitForCompletion();

        //bounce particle and sound
        if (MoveableController.NbCompletedMoves == 2 || MoveableController.NbCompletedMoves == 4 || MoveableController.NbCompletedMoves == 5)
        {
            if (MoveableController.WaterShadesController != null)
            {
                StartCoroutine(MoveableController.WaterShadesController.DoShadeEffect(2f));
            }

            GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.RicochetParticleSystem, MoveableController.GlobalTransform, false);
            gameView.SoundManager.PlayRicochetSound();
        }

        //Stop trail
        if (MoveableController.NbCompletedMoves >= 5)
        {
            ParticleSystem trail = gameObject.GetComponentInChildren<ParticleSystem>();
            if (trail != null)
            {
                trail.Stop();
            }
        }
    }
}
