/*
 * Fades a hero status panel in and out while spinning its background without end. The panel shows
 * a sprite and a turn-count badge. Awake caches both canvas groups and Start builds the spin
 * tween. Show and Hide fade the panel and resume or pause the spin, and SetupEffectiveMolus sets
 * the sprite and badge together.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EffectiveMolusPanelController : MonoBehaviour
{
    [Header("Elements")]
    public Image EffectiveMolusOnHeroImage;
    public Transform BackgroundImageTransform;
    public GameObject BadgePanel;
    public Text BadgeText;

    private CanvasGroup _canvasGroup;
    private CanvasGroup _badgeCanvasGroup;
    private Tween _backgroundImageRotationTween;


    void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _badgeCanvasGroup = BadgePanel.GetComponent<CanvasGroup>();
    }


    void Start()
    {
        // The tween turns 180 degrees per configured duration. Incremental looping with a linear
        // ease keeps adding half-turns, which gives a steady endless spin.
        _backgroundImageRotationTween = BackgroundImageTransform.DORotate(new Vector3(0, 0, 180), ScriptableObjectsManager.Settings.BagItemBackgroundHalfTurnRotationDuration).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }


    public void Show()
    {
        // Killing first stops any running fade, including the pending clear queued by an earlier
        // Hide(true).
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1, 0.2f);

        if(_backgroundImageRotationTween != null)
        {
            _backgroundImageRotationTween.Play();
        }
    }


    public void Hide(bool forceClear = false)
    {
        _canvasGroup.DOKill();
        // Clearing waits for the fade-out, so the sprite and badge don't vanish while still
        // visible.
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            if(forceClear)
            {
                SetupEffectiveMolus(null, 0);
            }
        });

        if (_backgroundImageRotationTween != null)
        {
            _backgroundImageRotationTween.Pause();
        }
    }


    public void SetupEffectiveMolus(Sprite sprite, int lastForXTurns)
    {
        EffectiveMolusOnHeroImage.sprite = sprite;
        UpdateBadge(lastForXTurns);
    }


    public void UpdateBadge(int lastForXTurns)
    {
        // A value of zero or less fades the badge out and leaves its old text in place.
        if(lastForXTurns > 0)
        {
            _badgeCanvasGroup.DOKill();
            _badgeCanvasGroup.DOFade(1, 0.3f);

            BadgeText.text = lastForXTurns.ToString();
        }
        else
        {
            _badgeCanvasGroup.DOKill();
            _badgeCanvasGroup.DOFade(0, 0.3f);
            

        }
    }
}
