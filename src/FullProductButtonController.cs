/*
 * Runs an endless slideshow on one Image, stepping through Sprites in order. Each step shrinks and
 * fades out the current sprite, advances the index, swaps in the next sprite, and fades it in with
 * an overshoot scale. DoSlideShow starts a fresh DoChangeImage every TotalDuration seconds, and
 * both read and advance the shared _currentSpriteIndex.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FullProductButtonController : MonoBehaviour
{
    public float FadesDuration = 0.8f;
    public float ScalesDuration = 0.5f;
    public float TotalDuration = 2f;

    public Image SlideshowImage;
    public Sprite[] Sprites;

    private Coroutine _slideshowCoroutine;
    private int _currentSpriteIndex;


    private void OnEnable()
    {
        // StartCoroutine runs the slideshow up to its first yield right away, so the first change
        // reads the index before the random value below is set.
        _slideshowCoroutine = StartCoroutine(DoSlideShow());

        //begin by a random sprite
        _currentSpriteIndex = Random.Range(0, Sprites.Length);
    }
    
    
    private void OnDisable()
    {
        if (_slideshowCoroutine != null)
        {
            StopCoroutine(_slideshowCoroutine);
        }
    }

    private IEnumerator DoSlideShow()
    {
        while (true)
        {
            StartCoroutine(DoChangeImage());

            // A new change starts every TotalDuration seconds without waiting for the last one;
            // with the defaults, one change takes 1.6 of those 2 seconds.
            yield return new WaitForSeconds(TotalDuration);
        }
    }

    private float GetScaleFactor(Sprite sprite)
    {
        if(sprite.name == "1x1_Game_52_02")
        {
            return 0.75f;
        }

        if (sprite.name == "1x1_Game_63_01")
        {
            return 0.8f;
        }

        return 1;
    }

    private IEnumerator DoChangeImage()
    {
        var sprite = Sprites[_currentSpriteIndex];
        // Sprites whose bounds equal the tile size use the smaller scale set (0.7, 0.82, 0.75)
        // instead of the other set (0.95, 1.07, 1).
        bool scaleIsOK = sprite.bounds.size.ToVector2() == ScriptableObjectsManager.Settings.TileSize;
        float scaleFactor = GetScaleFactor(sprite);

        var scaleTween = SlideshowImage.rectTransform.DOScale(scaleFactor * (scaleIsOK ? 0.7f : 0.95f), ScalesDuration);
        var fadeTween = SlideshowImage.DOFade(0, FadesDuration);

        // Both tweens run together, so waiting on each in turn ends after the longer one: 0.8
        // seconds with the defaults.
        yield return scaleTween.WaitForCompletion();
        yield return fadeTween.WaitForCompletion();

        //change image
        _currentSpriteIndex++;

        // This wraps past the last sprite back to the first.
        if (_currentSpriteIndex > Sprites.Length - 1)
        {
            _currentSpriteIndex = 0;
        }

        sprite = Sprites[_currentSpriteIndex];
        scaleIsOK = sprite.bounds.size.ToVector2() == ScriptableObjectsManager.Settings.TileSize;
        scaleFactor = GetScaleFactor(sprite);

        // Overshoots, then settles. With the defaults, a tile-sized sprite with factor 1 goes to
        // 0.82 in 0.2 seconds, then to 0.75 over 0.3 seconds starting at 0.2 seconds.
        SlideshowImage.rectTransform.DOScale(scaleFactor * (scaleIsOK ? 0.82f : 1.07f), ScalesDuration * 0.4f);
        SlideshowImage.rectTransform.DOScale(scaleFactor * (scaleIsOK ? 0.75f : 1f), ScalesDuration * 0.6f).SetDelay(ScalesDuration * 0.4f);
        SlideshowImage.sprite = sprite;

        SlideshowImage.DOFade(1, FadesDuration);
    }
}
