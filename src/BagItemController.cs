/*
 * Drives one inventory slot button: it fills or empties the slot image with fade and scale tweens,
 * shows a Roman-numeral badge for repeated activations, and runs highlight shakes and a slowly
 * spinning background. The parent panel keeps Index equal to the slot's child position and reads
 * IsEmpty to skip empty slots. Setup, SetupEmpty and UpdateBadge kill the element's running tweens
 * first, so a late OnComplete from an earlier call cannot undo a newer state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;


public class BagItemController : MonoBehaviour {
    [Header ("Elements")]
    public Transform BackgroundImageTransform;
    public Image MolusImage;
    public GameObject BadgePanel;
    public Text BadgeText;

    // * Privates
    [NonSerialized] public int Index; // Position in inventory panel. We need this because we loop over BagPanel children.
    /// <summary>
    /// True after SetupEmpty and false after Setup; EnableActions and the panel's navigation skip
    /// slots where it is set.
    /// </summary>
    public bool IsEmpty;
    private Button _button;
    private CanvasGroup _badgeCanvasGroup;
    private Tween _backgroundImageRotationTween;

    
    // * Builtins
    void Awake () {
        _button             = gameObject.GetComponent<Button> ();
        _badgeCanvasGroup   = BadgePanel.GetComponent<CanvasGroup> ();
    }


    // * Public Methods
    public void SetupEmpty (int index) {
        Index   = index;
        IsEmpty = true;

        MolusImage.DOKill ();
        MolusImage.transform.DOKill ();
        MolusImage.DOFade (0.0f, 0.2f);
        MolusImage.transform.DOScale (0.0f, 0.2f)
            .OnComplete (() => {
                // The sprite is cleared only once the shrink ends; a Setup before then kills this
                // tween, so its new sprite survives.
                MolusImage.sprite = null;
            });

        UpdateBadge (0);
    }

    public void Setup (Sprite sprite, int activationNb) {
        // Fire & forget setups seem to cause issues when we destroy GameObject instance too early
        MolusImage.DOKill ();
        MolusImage.transform.DOKill ();
        MolusImage.sprite = sprite;
        MolusImage.DOFade (1.0f, 0.2f);
        MolusImage.transform.DOScale (1.0f, 0.2f).SetEase (Ease.OutCirc);
        UpdateBadge (activationNb);
        _button.interactable = true;
        IsEmpty = false;
    }


    public void UpdateBadge (int activationNb) {
        _badgeCanvasGroup.DOKill ();
        // Only counts above 1 get a badge, for example 3 shows GameDataHelper.ToRoman(3). Killing
        // first keeps a pending fade-out's OnComplete from deactivating a badge that is being
        // shown again.
        if (activationNb > 1) {
            BadgePanel.SetActive (true);
            _badgeCanvasGroup.DOFade (1.0f, 0.3f);
            BadgeText.text = GameDataHelper.ToRoman (activationNb);
        } else {
            _badgeCanvasGroup.DOFade (0.0f, 0.3f).OnComplete (() => BadgePanel.SetActive (false));
        }
    }


    public void StartHighlight () {
        MolusImage.transform.DOShakeScale (ScriptableObjectsManager.Settings.HighlightMolusButtonLoopDuration,
                                           new Vector3 (0.2f, 0.2f, 0.0f)).SetLoops (-1);
    }

    public void StopHighlight () {
        MolusImage.transform.DOKill ();
        // A slot whose sprite was cleared by SetupEmpty keeps its zero scale instead of popping
        // back to full size.
        if (MolusImage.sprite != null) {
            MolusImage.transform.localScale = Vector3.one;
        }
    }

    public void StartHighlightSelection () {
        // Resumes the spin that EnableActions creates, and grows both layers to the configured
        // highlight scales over 0.2 s.
        _backgroundImageRotationTween.Play ();
        BackgroundImageTransform.DOScale (ScriptableObjectsManager.Settings.BackgroundImageScaleWhenHighlighted, 0.2f);
        MolusImage.transform.DOScale (new Vector3 (ScriptableObjectsManager.Settings.MolusImageScaleWhenHighlighted,
                                                   ScriptableObjectsManager.Settings.MolusImageScaleWhenHighlighted,
                                                   1), 0.2f);
    }

    public void StopHighlightSelection (float duration) {
        _backgroundImageRotationTween.Pause ();
        BackgroundImageTransform.DOKill ();

        // A zero or negative duration snaps both scales back to one at once; a positive one tweens
        // there.
        if (duration <= 0.0f) {
            BackgroundImageTransform.localScale = Vector3.one;
        } else {
            BackgroundImageTransform.DOScale (Vector3.one, duration);
        }

        MolusImage.transform.DOKill ();
        if (duration <= 0.0f) {
            MolusImage.transform.localScale = Vector3.one;
        } else {
            MolusImage.transform.DOScale (Vector3.one, duration);
        }
    }


    public void EnableActions () {
        if (! IsEmpty) {
            _button.interactable = true;
            // Created once, on the first enable of a filled slot. Each loop adds another 180° half
            // turn with linear easing, so the background spins steadily, one full turn per two
            // half-turn durations (30 s with the default 15 s).
            if (_backgroundImageRotationTween == null)
                _backgroundImageRotationTween = BackgroundImageTransform
                    .DORotate (new Vector3 (0.0f, 0.0f, 180.0f),
                               ScriptableObjectsManager.Settings.BagItemBackgroundHalfTurnRotationDuration, RotateMode.Fast)
                    .SetLoops (-1, LoopType.Incremental)
                    .SetEase (Ease.Linear);
            else
                _backgroundImageRotationTween.Play ();
        }
    }

    public void DisableActions () {
        _button.interactable = false;
        if (_backgroundImageRotationTween != null) {
            _backgroundImageRotationTween.Pause ();
        }
    }
}
