/*
 * Shows a level's goals screen. Setup stores the chapter and level, subscribes to the navigation
 * controller's transition start, labels the level, activates the panel and its background button,
 * and fills the goal slots. Show fades the panel in and makes it block raycasts. Hide fades it out
 * and then deactivates it. The first transition start after Setup unsubscribes and hides the
 * panel, and OnDestroy unsubscribes if that event never arrives.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ObjectivesPanel : MonoBehaviour
{
  //Elements
  [Header("Elements")]
  public Transform SubPanel;

  public GameObject BackgroundButton;
  public Text LevelNumberText;
  public Transform GoalsPanel;
  public Image SwimOutCompletionImage;

  //Sprites
  [Header("Sprites")]
  public Sprite SwimOutCompletedSprite;

  //Data
  private int _chapterNb;
  private int _levelNb;
  private NavigationController _navigationController;

  //Other
  private CanvasGroup _canvasGroup;

  private BlurOptimized _cameraBlur;

  //Properties
  public bool IsOpen { get; private set; }

  private void Awake()
  {
    _canvasGroup = gameObject.GetComponent<CanvasGroup>();
    // Starts transparent; only Show fades it up to 1.
    _canvasGroup.alpha = 0;
  }

  private void OnDestroy()
  {
    if (_navigationController != null)
    {
      _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
    }
  }

  public void Setup(int chapterNb, int levelNb, SoundManager soundManager, NavigationController navigationController, List<AimedGoal> goals)
  {
    _chapterNb = chapterNb;
    _levelNb = levelNb;

    _navigationController = navigationController;
    // Each Setup adds one subscription, and the handler removes it on the first transition.
    _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;

    // For example, chapter 3 and level 5 give ToRoman(3) followed by " - 5".
    LevelNumberText.text = GameDataHelper.ToRoman(_chapterNb) + " - " + _levelNb.ToString();

    gameObject.SetActive(true);
    BackgroundButton.SetActive(true);

    if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
    {
      // Blur is looked up only while the preference is on; Show also checks the preference before
      // enabling it.
      _cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>();
    }

    SetAimedGoals(goals);
  }

  public void Show()
  {
    _canvasGroup.blocksRaycasts = true;

    _canvasGroup.DOKill();
    _canvasGroup.alpha = 0;
    _canvasGroup.DOFade(1, 0.3F);

    if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled && _cameraBlur != null)
    {
      _cameraBlur.enabled = true;
    }

    IsOpen = true;
  }

  public void Hide()
  {
    // Skipped when the object is already inactive, as it is after a fade-out has finished.
    if (gameObject.activeInHierarchy)
    {
      IsOpen = false;

      _canvasGroup.blocksRaycasts = false;

      _canvasGroup.DOKill();
      // Deactivation waits for the 0.2s fade to end; a DOKill from Show before then stops this
      // callback.
      _canvasGroup.DOFade(0, 0.2F).OnComplete(() => { gameObject.SetActive(false); });

      if (_cameraBlur != null)
      {
        _cameraBlur.enabled = false;
      }
    }
  }

  #region Goals

  private void SetAimedGoals(List<AimedGoal> goals)
  {
    int childIndex = 0;

    foreach (AimedGoal goal in goals)
    {
      // Swim-out-only goals take no slot. They change the swim-out image only when completed, and
      // otherwise leave it as it is.
      if (goal.IsSwimOutOnly())
      {
        if (goal.GoalCompletion == GoalCompletionEnum.Completed)
        {
          SwimOutCompletionImage.sprite = SwimOutCompletedSprite;
        }
      }
      else
      {
        // The other goals fill GoalsPanel's children in order, so there must be at least as many
        // children carrying a GoalController as there are such goals, or GetChild throws.
        GoalsPanel.GetChild(childIndex).gameObject.GetComponent<GoalController>().Setup(goal);

        childIndex++;
      }
    }
  }

  #endregion Goals

  private void NavigationController_OnStartTransitionEvent(object sender, EventArgs e)
  {
    // Unsubscribing first means this handler runs at most once for each Setup.
    _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
    Hide();
  }
}
