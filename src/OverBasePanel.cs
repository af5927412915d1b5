/*
 * Base for overlay panels. Show activates the parent and this object, fades and scales the panel
 * in, and turns on camera blur or dims the background button. Hide reverses this, deactivating
 * both objects when the fade ends, and raises OnCloseOverPanelEvent straight away. Both methods
 * are virtual so that subclasses can extend them.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class OverBasePanel : MonoBehaviour
{
  //Elements
  public GameObject BackgroundButton;

  //Properties
  public bool IsDisplayed { get; protected set; }

  //Events
  public event EventHandler OnCloseOverPanelEvent;

  #region Display panel

  public virtual void Show(InputControllerEnum? lastInputController = null)
  {
    // The parent is activated first so that the panel ends up active in the hierarchy.
    transform.parent.gameObject.SetActive(true);

    gameObject.SetActive(true);

    // Set to true at once, but Hide resets it only after its scale tween ends.
    IsDisplayed = true;

    CanvasGroup panelCanvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
    if (panelCanvasGroup != null)
    {
      panelCanvasGroup.DOKill();
      panelCanvasGroup.alpha = 0F;
      panelCanvasGroup.DOFade(1, 0.3F);
    }

    // Pops in from 80% scale as it fades; a pending hide is cancelled first.
    transform.DOKill();
    transform.localScale = new Vector3(0.8F, 0.8F, 1);
    transform.DOScale(Vector3.one, 0.3F).SetEase(Ease.OutCirc);

    if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
    {
      BlurOptimized cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>(false);

      if (cameraBlur != null)
      {
        cameraBlur.enabled = true;
      }
    }
    else if (BackgroundButton != null)
    {
      BackgroundButton.SafeGetComponent<Image>(true).DOFade(0.35f, 0.6F);
    }
  }

  public virtual void Hide()
  {
    CanvasGroup panelCanvasGroup = gameObject.SafeGetComponent<CanvasGroup>();
    if (panelCanvasGroup != null)
    {
      // Show's DOKill stops this callback, so a Show within 0.2s keeps both objects active.
      panelCanvasGroup.DOFade(0, 0.2F).OnComplete(() =>
      {
        gameObject.SetActive(false);

        transform.parent.gameObject.SetActive(false);
      });
    }

    // A 0.1s delay plus a 0.1s scale means IsDisplayed turns false at 0.2s, when the fade ends.
    transform.DOScale(0.8F, 0.1F).SetDelay(0.1F).OnComplete(() => { IsDisplayed = false; });

    BlurOptimized cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>(false);

    if (cameraBlur != null)
    {
      // Disabled regardless of the blur preference.
      cameraBlur.enabled = false;
    }

    if (BackgroundButton != null)
    {
      BackgroundButton.SafeGetComponent<Image>().DOFade(0f, 0.2F);
    }

    // Raised immediately, before any of the closing animations finish.
    RaiseOnCloseOverPanelEvent();
  }

  #endregion Display panel

  protected void RaiseOnCloseOverPanelEvent()
  {
    // The check is needed because the event is null when it has no subscribers.
    if (OnCloseOverPanelEvent != null)
    {
      OnCloseOverPanelEvent(this, new EventArgs());
    }
  }
}
