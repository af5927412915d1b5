/*
 * Drives a collapsible button menu together with its slide-in appearance. Open widens the panel,
 * fades in ButtonsPanel, mirrors the toggle button, makes the child buttons interactable, and
 * turns on either camera blur or a dimmed background button. Close undoes each of those steps. The
 * _isOpen guard keeps the two calls paired, so a repeated Open or Close does nothing. Show and
 * Hide are separate from Open and Close: Show slides and fades the whole panel in, and Hide fades
 * it out without touching the open state.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class MainPanel : MonoBehaviour
{
  //Config
  [Header("Elements")]
  public GameObject ButtonsPanel;
  /// <summary>
  /// Its x scale is negated on every Open and Close, so it stays mirrored for as long as the menu
  /// is open.
  /// </summary>
  public RectTransform ButtonTransform;
  /// <summary>
  /// Activated only while the menu is open; when blur is turned off, its Image is faded to 0.35
  /// alpha to dim the screen behind the menu.
  /// </summary>
  public GameObject BackgroundButton;

  [Header("Config")]
  public float OpenedPanelSizeDeltaHorizontal = 450F;

  /// <summary>
  /// Target anchored Y for the slide-in in Show; GameDataHelper.IsLargeScreen chooses between this
  /// value and the large-screen one below.
  /// </summary>
  public float NormalScreenFinalAnchoredYPos = 12F;
  public float LargeScreenFinalAnchoredYPos = 32f;
  private int _selectedElementIndex = -1;

  //Properties
  private bool _isOpen;

  public bool IsOpen
  {
    get
    {
      return _isOpen;
    }
  }

  private bool _isDisplayed;

  public bool IsDisplayed
  {
    get
    {
      return _isDisplayed;
    }
  }

  /// <summary>
  /// Stays null unless the blur preference was on at Awake, so the null checks in Open and Close
  /// skip it.
  /// </summary>
  private BlurOptimized _cameraBlur;
  private Player _player;

  private void Awake()
  {
    if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
    {
      // The preference is read once here, so turning it on later leaves _cameraBlur null.
      _cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>();
    }

    _player = ReInput.players.GetPlayer(0);

    if (GameDataHelper.IsLargeScreen)
    {
      // The offset is added once to the current position, moving the whole panel on large screens.
      gameObject.SafeGetComponent<RectTransform>().anchoredPosition += ScriptableObjectsManager.Settings.LargeScreenUIPanelsOffset;
    }
  }

  public void Open(InputControllerEnum lastInputController)
  {
    if (!_isOpen)
    {
      RectTransform rectTransform = gameObject.SafeGetComponent<RectTransform>();

      if (rectTransform != null)
      {
        // Stops a running size tween, for example one started by Close, so it cannot keep resizing
        // against this one.
        rectTransform.DOKill();
        rectTransform.DOSizeDelta(new Vector2(OpenedPanelSizeDeltaHorizontal, 80), 0.5F).SetEase(Ease.OutExpo);
      }

      CanvasGroup buttonsPanelCanvasGroup = ButtonsPanel.SafeGetComponent<CanvasGroup>();

      if (buttonsPanelCanvasGroup != null)
      {
        buttonsPanelCanvasGroup.DOKill();
        // The 0.2s delay plus the 0.3s fade ends at 0.5s, the same moment the width expansion
        // finishes.
        buttonsPanelCanvasGroup.DOFade(1F, 0.3F).SetDelay(0.2F);
      }

      Vector3 buttonScale = ButtonTransform.localScale;
      // Negating x mirrors the button, for example 1 becomes -1 on Open and returns to 1 on Close.
      buttonScale.x = -buttonScale.x;
      ButtonTransform.localScale = buttonScale;

      _isOpen = true;

      SetButtonsEnablement(true);

      if (lastInputController != InputControllerEnum.Touch)
      {
        // Needs ButtonsPanel to have at least one child; it gives keyboard and controller
        // navigation a starting selection, which touch input does not need.
        GameObject firstChildGo = ButtonsPanel.transform.GetChild(0).gameObject;
        EventSystem.current.SetSelectedGameObject(firstChildGo);
      }

      BackgroundButton.SetActive(true);

      if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
      {
        if (_cameraBlur != null)
        {
          _cameraBlur.enabled = true;
        }
      }
      else if (BackgroundButton != null)
      {
        BackgroundButton.SafeGetComponent<Image>(true).DOFade(0.35f, 0.6F);
      }
    }
  }

  public void Close()
  {
    if (_isOpen)
    {
      if (EventSystem.current != null)
      {
        // Clears the selection so that a button made non-interactable just below is not left
        // selected.
        EventSystem.current.SetSelectedGameObject(null);
      }

      RectTransform rectTransform = gameObject.SafeGetComponent<RectTransform>();

      if (rectTransform != null)
      {
        rectTransform.DOKill();
        rectTransform.DOSizeDelta(new Vector2(80, 80), 0.3F).SetEase(Ease.InExpo);
      }

      CanvasGroup buttonsPanelCanvasGroup = ButtonsPanel.SafeGetComponent<CanvasGroup>();

      if (buttonsPanelCanvasGroup != null)
      {
        buttonsPanelCanvasGroup.DOKill();
        buttonsPanelCanvasGroup.DOFade(0, 0.2F);
      }

      Vector3 buttonScale = ButtonTransform.localScale;
      buttonScale.x = -buttonScale.x;
      ButtonTransform.localScale = buttonScale;

      _isOpen = false;

      SetButtonsEnablement(false);

      BackgroundButton.SetActive(false);

      // Blur is switched off whatever the preference is, as long as it was fetched in Awake.
      if (_cameraBlur != null)
      {
        _cameraBlur.enabled = false;
      }

      if (BackgroundButton != null)
      {
        BackgroundButton.SafeGetComponent<Image>(true).DOFade(0.0F, 0.2F);
      }
    }
  }

  private void SetButtonsEnablement(bool isEnabled)
  {
    // Iterates only the direct children; any child without a Button is skipped.
    foreach (Transform childTransform in ButtonsPanel.transform)
    {
      Button button = childTransform.gameObject.SafeGetComponent<Button>(true);

      if (button != null)
      {
        button.interactable = isEnabled;
      }
    }
  }

  public void Show()
  {
    RectTransform rectTransform = gameObject.SafeGetComponent<RectTransform>();

    if (rectTransform != null)
    {
      rectTransform.DOKill();
      // Resets the panel to the closed 80x80 size at y -100, then after 0.5s slides it up, for
      // example from -100 to 12 on a normal screen.
      rectTransform.sizeDelta = new Vector2(80F, 80F);
      rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -100F);
      rectTransform.DOAnchorPosY(GameDataHelper.IsLargeScreen ? LargeScreenFinalAnchoredYPos : NormalScreenFinalAnchoredYPos, 0.5F).SetEase(Ease.OutExpo).SetDelay(0.5F);
    }

    CanvasGroup canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();

    if (canvasGroup != null)
    {
      canvasGroup.DOKill();
      canvasGroup.alpha = 0.0F;
      // IsDisplayed turns true only when this fade completes, about 1s after Show. A DOKill from
      // Hide or another Show before then stops the tween without running this callback.
      canvasGroup.DOFade(1, 0.7F).SetDelay(0.3F).OnComplete(() => { _isDisplayed = true; });
    }
  }

  public void Hide()
  {
    // Cleared at once, unlike in Show. _isOpen and the panel's position are left as they are.
    _isDisplayed = false;

    CanvasGroup canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();

    if (canvasGroup != null)
    {
      canvasGroup.DOKill();
      canvasGroup.DOFade(0, 0.2F);
    }
  }
}
