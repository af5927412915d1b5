/*
 * Shows the end-of-level result panel for a win or a loss, with restart, level-select and next
 * buttons. Setup stores the chapter, level and collaborators that every other method uses, so it
 * must run first. Show fades and scales the panel in, and turns on camera blur if it was found.
 * Hide reverses this and raises OnHideEvent. Each button handler subscribes to the navigation's
 * start-transition event before starting navigation. That handler fades the panel out and raises
 * OnEndTransitionEvent when the scale tween finishes.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;


public class InfoPanel : MonoBehaviour
{
    [Header("Elements")]
    public Text LevelNumberText;
    public Text TitleText;
    public GameObject RestartButton;
    public GameObject NextButton;
    public GameObject AnimationWin;
    public GameObject AnimationLost;

    public event EventHandler OnHideEvent;
    public event EventHandler OnEndTransitionEvent;


    private CanvasGroup _canvasGroup;
    private bool _hasLost;
    private NavigationController _navigationController;
    private SoundManager _soundManager;
    private int _chapterNb;
    private int _levelNb;
    private BlurOptimized _cameraBlur;
    /// <summary>
    /// This is false until Show's scale-in finishes and again from Hide on; it is read through
    /// AcceptInput.
    /// </summary>
    private bool _acceptInput;

    public bool AcceptInput { get { return _acceptInput; } }


    //------------------------------------------------------------------------
    // UNITY API
    //------------------------------------------------------------------------
    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // The panel starts invisible until Show fades it in.
        _canvasGroup.alpha = 0;
    }


    private void OnDestroy()
    {
        // Drops a subscription left by a button handler if the panel is destroyed before the
        // transition starts.
        if(_navigationController != null)
        { 
            _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
        }
    }


    //------------------------------------------------------------------------
    // PUBLIC METHODS
    //------------------------------------------------------------------------
    public void Setup(int chapterNb, int levelNb, NavigationController navigationController, SoundManager soundManager, ResultEnum result, Vector2 offset)
    {
        // Show, Hide and the handlers rely on these stored values.
        _chapterNb = chapterNb;
        _levelNb = levelNb;
        _navigationController = navigationController;
        _soundManager = soundManager;
        _hasLost = result == ResultEnum.Lost;
        _acceptInput = false;

        // The blur is looked up only when this preference is on; otherwise nothing is fetched
        // here.
        if (UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled)
        {
            _cameraBlur = Camera.main.gameObject.SafeGetComponent<BlurOptimized>();
        }

        LevelNumberText.text = string.Format("{0} - {1}", GameDataHelper.ToRoman(_chapterNb), _levelNb.ToString());

        // A zero offset leaves the panel where it is; otherwise it slides to that local position
        // in 0.3 seconds.
        if(offset != Vector2.zero)
        {
            transform.DOLocalMove(offset, 0.3f).SetEase(Ease.OutFlash);
        }
        

        if (_hasLost)
        {
            TitleText.text = "Lost";
            AnimationLost.SetActive(true);

            NextButton.SetActive(false);
        }
        else
        {
            TitleText.text = "Well done !";

            AnimationWin.SetActive(true);

            // Next is offered only when the chapter has more levels than this one: level 10 of 10
            // hides it.
            var thereIsNextLevel = UserDataManager.GetNumberOfLevelsInChapter(_chapterNb) > _levelNb;
            NextButton.SetActive(thereIsNextLevel);
        }

        TitleText.transform.DOShakeScale(0.7f, 0.4f).SetDelay(0.4f);


        RestartButton.SetActive(true);
    }

    public IEnumerator Show()
    {
        _navigationController.IsInfoPanelDisplayed = true;


        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.alpha = 0;

        _canvasGroup.DOFade(1, 0.3f);

        transform.localScale = new Vector3(0.8f, 0.8f, 1);
        // Input is accepted only after the 0.3-second scale-up from 0.8 completes.
        transform.DOScale(1, 0.3f).SetEase(Ease.OutCirc).OnComplete(() => {
            _acceptInput = true;
        });

        if (_cameraBlur != null)
        {
            _cameraBlur.enabled = true;
        }

        // On a loss the whistle plays after 0.3 seconds, so Show must run as a coroutine for it to
        // sound.
        if (_hasLost)
        {
            yield return new WaitForSeconds(0.3f);
            _soundManager.PlayWhistleSound();
        }

        yield return null;
    }


    public void Hide()
    {
        // Input and raycasts are cut first; OnHideEvent is raised without waiting for the fade.
        _acceptInput = false;
        _canvasGroup.blocksRaycasts = false;

        _canvasGroup.DOFade(0, 0.2f);
        transform.DOScale(0.9f, 0.1f).SetDelay(0.1f);

        _navigationController.IsInfoPanelDisplayed = false;

        RaiseOnHideEvent();

        if (_cameraBlur != null)
        {
            _cameraBlur.enabled = false;
        }
    }


    //------------------------------------------------------------------------
    // EVENT HANDLERS
    //------------------------------------------------------------------------
    public void RestartButtonHandler()
    {
        _soundManager.PlayButtonClickedSound();

        // The handler is subscribed before the navigation call, so the panel is already listening
        // when the transition starts.
        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.PlayLevel(_chapterNb, _levelNb);
    }


    public void LevelSelectButtonHandler()
    {
        _soundManager.PlayButtonClickedSound();

        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.GoToLevelSelect();
    }


    public void NextButtonHandler()
    {
        _soundManager.PlayButtonClickedSound();

        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.PlayNextLevel();
    }


    private void RaiseOnHideEvent()
    {
        // Copying to a local keeps the check and the call on the same delegate, even if a
        // subscriber is removed in between.
        var handler = OnHideEvent;

        if (handler != null)
        {
            handler(this, new EventArgs());
        }
    }


    private void NavigationController_OnStartTransitionEvent(object sender, EventArgs e)
    {
        // Unsubscribing first means each click handles one transition only.
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;

        _canvasGroup.DOFade(0, 0.2f);
        // OnEndTransitionEvent fires when the scale ends 0.2 seconds in (a 0.1-second delay plus
        // 0.1 seconds), matching the 0.2-second fade.
        transform.DOScale(0.9f, 0.1f).SetDelay(0.1f).OnComplete(() => {
            RaiseOnEndTransitionEvent();
        });

        _navigationController.IsInfoPanelDisplayed = false;
    }


    private void RaiseOnEndTransitionEvent()
    {
        var handler = OnEndTransitionEvent;

        if (handler != null)
        {
            handler(this, new EventArgs());
        }
    }
}
