/*
 * Animates the hook molus's throw with the small trail prefab at half scale and the same tween
 * timeline as the base class. It opens with the picked-up sound instead of the throw sound, and
 * everything else is inherited from MolusBaseBehaviour.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class MolusHookBehaviour : MolusBaseBehaviour {

    protected override IEnumerator DoWaitAnimationThrow(TileCoordinates sourceCoordinates, TileCoordinates targetCoordinates, bool isTileEmpty, GameView gameView) {
        GameObject spriteGO = Instantiate(ScriptableObjectsManager.PrefabLibrary.ThrowableSmallTrail);
        spriteGO.name = _poolObjectController.name + " trail";

        SpriteRenderer spriteRenderer = spriteGO.GetComponentInChildren<SpriteRenderer>();
        spriteRenderer.sprite = _poolObjectController.MolusSprite;
        spriteGO.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

        Vector3 sourcePosition = GameDataHelper.GetPositionFromTileCoordinates(sourceCoordinates);
        spriteGO.transform.position = sourcePosition;

        // This sound replaces PlayThrowSound at launch, while the impact sounds after the wait
        // match the base class.
        gameView.SoundManager.PlayPickedUpSound();
        Vector3 targetPosition = GameDataHelper.GetPositionFromTileCoordinates(targetCoordinates);

        float totalDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusDuration;
        float fadeDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusFadeDuration;
        float waitBeforeFadeDuration = totalDuration - fadeDuration;

        // The zoom is started only on a hit and runs alongside the trail without being awaited.
        if(!isTileEmpty) {
            StartCoroutine(gameView.DoWaitZoomCameraTo(targetPosition, 0.3f, 0.9f, fadeDuration));
        }

        spriteRenderer.DOFade(1, fadeDuration).SetEase(Ease.InCubic);
        spriteGO.transform.DOMove(targetPosition, totalDuration);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (1.1f), totalDuration/2);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (0.7f), (totalDuration/2-fadeDuration)).SetDelay(totalDuration/2);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (1.0f), fadeDuration/2).SetDelay(waitBeforeFadeDuration);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (0.5f), fadeDuration/2).SetDelay(waitBeforeFadeDuration + fadeDuration/2);
        // Because of the destroy in OnComplete, the trail outlives this coroutine by the fade
        // duration.
        spriteRenderer.DOFade(0, fadeDuration).SetDelay(waitBeforeFadeDuration).SetEase(Ease.OutCubic).OnComplete(()=> {
            Destroy(spriteGO);
        });

        // The caller resumes here, when the fade-out begins. For example, a total of 1.0 s and a
        // fade of 0.3 s give a 0.7 s wait.
        yield return new WaitForSeconds(waitBeforeFadeDuration);
        if(isTileEmpty) {
            gameView.SoundManager.PlayThrowOnWaterSound();
        }
        else {
            gameView.SoundManager.PlayNPCHitSound(1);
            StartCoroutine(gameView.DoAnimationShakeGameZone());
            StartCoroutine(gameView.DoWaitMoveCameraBackToSavedSettings(2f));
        }
    }
}
