/*
 * Animates a win image in two ways, both started in OnEnable and stopped in OnDisable. A coroutine
 * steps the image's MultipleSpritesController to the next sprite every DurationBetweenImages
 * seconds while the component stays active, and two endless yoyo tweens make the image drift.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;


public class AnimationWinController : MonoBehaviour {
    [Range (0.1f, 3)]
    public float DurationBetweenImages = 1.4f;
    public Image Image;
    public Vector3 AutoMove = new Vector3 (10, 10, 0);
    private Coroutine _cycleCoroutine;


    void OnEnable () {
        _cycleCoroutine = StartCoroutine (CycleUpdate ());
        // X loops every 0.9 s and y every 1.1 s. Blendable moves add together, so the two offsets
        // drift out of step instead of tracing one straight line.
        transform.DOBlendableLocalMoveBy (new Vector3 (AutoMove.x, 0f, 0f), 0.9f).SetEase (Ease.InOutCubic).SetLoops (-1, LoopType.Yoyo);
        transform.DOBlendableLocalMoveBy (new Vector3 (0f, AutoMove.y, 0f), 1.1f).SetEase (Ease.InOutCubic).SetLoops (-1, LoopType.Yoyo);
    }


    void OnDisable () {
        StopCoroutine (_cycleCoroutine);
        // The drift loops forever: killed here, started again by OnEnable.
        transform.DOKill ();
    }


    IEnumerator CycleUpdate () {
        MultipleSpritesController multipleSpritesController = Image.GetComponent<MultipleSpritesController> ();
        while (isActiveAndEnabled) {
            yield return new WaitForSeconds (DurationBetweenImages);
            multipleSpritesController.GoToNextSprite (1f);
        }
    }
}
