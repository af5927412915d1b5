/*
 * Builds and drives the chapter level-select screen: Start fades the page in and runs the Setup
 * coroutine, which rebuilds one level button per level of the current chapter and then restores
 * the selection. Each frame, ManageInput takes touch, mouse, keyboard and Rewired player input and
 * uses it to move a highlighted index over the buttons, switch chapters by drag or button, or open
 * the chosen level through NavigationController. Setup clears _isSetupComplete while it runs,
 * which blocks most input until the rebuild ends. The chosen chapter and level live in
 * UserDataManager.CurrentChapter and CurrentLevel, which Setup and the chapter handlers both read
 * and write.
 */
using System;
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The LevelSelectPage handles the level select screen.
/// It instantiates all the thumbnail buttons and has the controls to go to the next or previous chapter.
/// </summary>
public class LevelSelectPage : MonoBehaviour
{
    // Editor public fields
    // UI Elements
    [Header("Elements")]
    public GameObject LevelsPanel;
    public GameObject PreviousButton;
    public GameObject NextButton;
    public GameObject AchievementsButton;
    public Image AchievementsButtonImage;
    public Text Title;
    /// <summary>
    /// Fade overlay: Start fades it out, and it is faded back in before quitting and before a
    /// navigation transition.
    /// </summary>
    public Image LoadingOverImage;
    public GameObject SettingsPanel;
    /// <summary>
    /// Its CanvasGroup is faded in again on each Setup, and the text shows completed goals over
    /// total goals for the chapter.
    /// </summary>
    public GameObject ObjectivesCounterPanel;
    public Text ObjectivesCounterText;
    public GameObject FullProductPageButton;
    public GameObject DebugButton;

    // Other
    [Header("External")]
    public GameObject OverCanvas;
    /// <summary>
    /// When left empty in the inspector, Awake finds it by tag; it must carry the SoundManager,
    /// AchievementsManager and SettingsManager components read from it.
    /// </summary>
    public GameObject GlobalControllers;

    // Prefabs
    [Header("Prefabs")]
    public GameObject LevelControlPrefab;
    /// <summary>
    /// Instantiated only when this object has no InputManager component of its own.
    /// </summary>
    public GameObject InputManagerPrefab;

    // Platform specifics
    [Header("Platforms specifics")]
    public Sprite GooglePlaySignInImage;
    public Sprite GooglePlayAchievementsImage;

    // Internal
    private bool _isSetupComplete;
    private NavigationController _navigationController;
    private SoundManager _soundManager;
    private AchievementsManager _achievementsManager;
    /// <summary>
    /// True from a touch or mouse press until release or a chapter switch by drag; while false,
    /// ManageInput eases the panel back to rest every frame.
    /// </summary>
    private bool _isSliding;
    /// <summary>
    /// Set once a drag goes past the click distance; OnLevelButtonClicked ignores clicks while it
    /// is set, so a drag is not read as a tap.
    /// </summary>
    private bool _isDoingHorizontalSlide;
    /// <summary>
    /// Last total drag already applied to the panel, so each step moves the panel only by the
    /// difference.
    /// </summary>
    private float _previousHorizontalSlideX;
    private Vector2 _touchOrigin = Vector2.zero;
    private int _nbLevelsInChapter;
    /// <summary>
    /// Zero-based position among the level buttons; the level number is this value plus one.
    /// </summary>
    private int _currentlySelectedIndex;
    /// <summary>
    /// Latch that allows one selection move per stick push; it clears only once both axes come back
    /// near zero.
    /// </summary>
    private bool _isCurrentlyMovingSelectedLevel;
    private Player _player;

    private void Awake()
    {
        // Falls back to a tag lookup so the page also works when the field was not assigned.
        if (GlobalControllers == null)
        {
            GlobalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
        }

        _navigationController = gameObject.GetComponent<NavigationController>();
        _soundManager = GlobalControllers.SafeGetComponent<SoundManager>();
        _achievementsManager = GlobalControllers.SafeGetComponent<AchievementsManager>();

        // Creates an input manager only when none is attached here, so reloading the scene does
        // not add one on this object.
        if (!gameObject.HasComponent<InputManager>())
        {
            Instantiate(InputManagerPrefab);
        }

        // Rewired player 0 answers every button and axis query in ManageInput.
        _player = ReInput.players.GetPlayer(0);

        // The achievements button starts hidden whenever the page wakes.
        AchievementsButton.SetActive(false);
        StoreManager.ClearRichPresence();
    }

    public void OnFullProductPageButtonClicked()
    {
        // Hands StoreManager a fixed product id together with its store web address.
        StoreManager.OpenProduct(662200, "http://store.steampowered.com/app/662200/");
    }

    // Use this for initialization
    private void Start()
    {
        // Applies the stored quality settings each time the page starts; a missing SettingsManager
        // only logs a warning.
        SettingsManager settingsManager = GlobalControllers.SafeGetComponent<SettingsManager>();
        if (settingsManager != null)
        {
            settingsManager.UpdateQualitySettings();
        }
        else
        {
            DebugHelper.LogWarning("LevelSelectPage Start couldn't get SettingsManager");
        }

        if (_soundManager != null)
        {
            _soundManager.StopAllSounds();
            _soundManager.SwitchToMusic();
        }

        if (_navigationController != null)
        {
            // Subscribed here and removed in OnDestroy, so a destroyed page gets no further
            // transition callbacks.
            _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        }

        // Starts fully opaque and fades out over 0.4 s, then is deactivated so it no longer sits
        // over the page.
        LoadingOverImage.gameObject.SetActive(true);
        LoadingOverImage.SetAlpha(1f);
        LoadingOverImage.DOFade(0, 0.4f).OnComplete(
            () =>
            {
                LoadingOverImage.gameObject.SetActive(false);
            }
        );

        // If we load the level select scene directly, force the chapter number to 1.
        if (UserDataManager.CurrentChapter <= 0)
        {
            // Chapter 0 or less would give Setup no valid chapter, so it starts from chapter 1.
            UserDataManager.CurrentChapter = 1;
        }

        // Refresh UserData
        UserDataManager.CheckForUserCompletionUpdateFromCloud();

        // Input stays blocked until this coroutine sets _isSetupComplete.
        StartCoroutine(Setup(UserDataManager.CurrentChapter));
    }

    private void OnDestroy()
    {
        if (_navigationController != null)
        {
            _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;
        }
    }

    private void Update()
    {
        ManageInput();
    }

    /// <summary>
    /// Steps run in a fixed order each frame: popup check, setup gate, drag, quit, selection moves,
    /// chapter buttons, menu, select, and finally the panel reset.
    /// </summary>
    private void ManageInput()
    {
        // While the popup canvas is showing, only the Menu button is handled, and it toggles the
        // settings panel.
        if (OverCanvas.activeInHierarchy)
        {
            // PopUp is displayed
            if (_player.GetButtonDown("Menu"))
            {
                SettingsButtonClickHandler();
            }

            return;
        }

        if (!_isSetupComplete) return;

        // Slide management
        if (Input.touchCount > 0)
        {
            // Mobile input
            Touch touch = Input.touches[0];
            // Only the first touch drives the drag; any further fingers are ignored.
            ManageSlide(touch.fingerId, touch.position, touch.phase);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // Mouse input
            ManageSlide(10, Input.mousePosition, TouchPhase.Began);
        }
        else if (Input.GetMouseButton(0))
        {
            ManageSlide(10, Input.mousePosition, TouchPhase.Moved);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // On the release frame GetMouseButton is already false, so this branch is reached and
            // ends the drag.
            ManageSlide(10, Input.mousePosition, TouchPhase.Ended);
        }

        // Fades the overlay to opaque over 1 s before NavigationController.Quit, so the screen is
        // covered when the scene leaves.
        if (_player.GetButtonUp("Level Select") || Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Q))
        {
            LoadingOverImage.SetAlpha(0);
            LoadingOverImage.gameObject.SetActive(true);
            LoadingOverImage.DOFade(1, 1f).OnComplete(
                () =>
                {
                    _navigationController.Quit();
                }
            );
        }

        // Gamepad input
        if (!_isCurrentlyMovingSelectedLevel)
        {
            // Move left
            if (Input.GetKeyUp(KeyCode.LeftArrow) || _player.GetButtonUp("Move Left") ||
                _player.GetAxis("Move Horizontal") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                // Moving left from index 0 in chapter 3 loads chapter 2. Setup has already
                // switched CurrentChapter before returning, so the next line sets CurrentLevel to
                // chapter 2's level count. When Setup resumes, it selects that last level.
                _currentlySelectedIndex--;
                if (_currentlySelectedIndex < 0)
                {
                    // Load previous chapter
                    if (UserDataManager.CurrentChapter > 1)
                    {
                        PreviousButtonClickHandler();
                        UserDataManager.CurrentLevel = UserDataManager.GetNumberOfLevelsInChapter(UserDataManager.CurrentChapter);
                    }

                    // Holds the index in range until Setup resumes; in chapter 1 it simply stops
                    // at the first level.
                    _currentlySelectedIndex = 0;
                }

                HighlightCurrentlySelectedLevel();
                _isCurrentlyMovingSelectedLevel = true;
            }
            // Move right
            else if (Input.GetKeyUp(KeyCode.RightArrow) || _player.GetButtonUp("Move Right") ||
                     _player.GetAxis("Move Horizontal") > ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                // Moving right past the last button loads the next chapter at level 1. In the last
                // chapter, the index is clamped back to the last level.
                _currentlySelectedIndex++;
                if (_currentlySelectedIndex >= _nbLevelsInChapter)
                {
                    // Load next chapter
                    if (UserDataManager.CurrentChapter < ScriptableObjectsManager.Settings.NbChapters)
                    {
                        NextButtonClickHandler();
                        UserDataManager.CurrentLevel = 1;
                    }
                    else
                    {
                        _currentlySelectedIndex = _nbLevelsInChapter - 1;
                    }
                }

                HighlightCurrentlySelectedLevel();
                _isCurrentlyMovingSelectedLevel = true;
            }
            // Move up
            else if (Input.GetKeyUp(KeyCode.UpArrow) || _player.GetButtonUp("Move Up") ||
                     _player.GetAxis("Move Vertical") > ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                // Vertical moves step six indices and are dropped if they would leave the range.
                // For example, up from 8 gives 2, and up from 3 stays at 3.
                if (_currentlySelectedIndex - 6 >= 0)
                {
                    _currentlySelectedIndex -= 6;
                    HighlightCurrentlySelectedLevel();
                }

                _isCurrentlyMovingSelectedLevel = true;
            }
            // Move down
            else if (Input.GetKeyUp(KeyCode.DownArrow) || _player.GetButtonUp("Move Down") ||
                     _player.GetAxis("Move Vertical") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold)
            {
                // For example, with 10 levels, down from 2 gives 8, and down from 5 stays at 5
                // because 11 is out of range.
                if (_currentlySelectedIndex + 6 < _nbLevelsInChapter)
                {
                    _currentlySelectedIndex += 6;
                    HighlightCurrentlySelectedLevel();
                }

                _isCurrentlyMovingSelectedLevel = true;
            }
        }
        else
        {
            // Check if we can start accepting movement input again
            if (Math.Abs(_player.GetAxis("Move Horizontal")) < 0.25f &&
                Math.Abs(_player.GetAxis("Move Vertical")) < 0.25f)
            {
                _isCurrentlyMovingSelectedLevel = false;
            }
        }

        // Chapter change
        if (_player.GetButtonUp("Next Chapter"))
        {
            NextButtonClickHandler();
        }
        else if (_player.GetButtonUp("Previous Chapter"))
        {
            PreviousButtonClickHandler();
        }

        if (_player.GetButtonDown("Menu"))
        {
            SettingsButtonClickHandler();
        }

        // The button's interactable state decides whether the level opens; index 0 opens level 1.
        if (_player.GetButtonDown("Select") || _player.GetButtonDown("Use") || Input.GetKeyUp(KeyCode.Space))
        {
            // Get the level element that currently has focus
            GameObject selectedLevelElement = LevelsPanel.transform.GetChild(_currentlySelectedIndex).gameObject;
            if (selectedLevelElement != null)
            {
                Button levelElementButton = selectedLevelElement.SafeGetComponent<Button>();
                if (levelElementButton != null)
                {
                    if (levelElementButton.IsInteractable())
                    {
                        // OnLevelButtonClicked checks the lock again and ignores the call while a
                        // drag is flagged.
                        OnLevelButtonClicked(UserDataManager.CurrentChapter, _currentlySelectedIndex + 1);
                    }
                    else
                    {
                        DebugHelper.Log("Level locked");
                    }
                }
            }
        }

        // This runs every frame when no drag is active, easing the panel back to full opacity and
        // x 0 after any drag or chapter change.
        if (!_isSliding)
        {
            // Reset position
            LevelsPanel.SafeGetComponent<CanvasGroup>().DOFade(1.0f, 0.3f);
            LevelsPanel.transform.DOLocalMoveX(0, 0.3f);
        }
    }

    /// <summary>
    /// Manages sliding to switch between chapters.
    /// </summary>
    /// <param name="touchFingerId">The id of the finger.</param>
    /// <param name="touchPosition">The position of the finger.</param>
    /// <param name="touchPhase">The phase of the touch being analyzed.</param>
    private void ManageSlide(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        // The press point becomes the origin, and every later drag is measured from it.
        if (touchPhase == TouchPhase.Began)
        {
            _touchOrigin = touchPosition;
            _isSliding = true;
        }
        else if (_isSliding && touchPhase == TouchPhase.Moved)
        {
            // Click management - store the distance between the origin point and current position
            float dragX = touchPosition.x - _touchOrigin.x;
            float dragY = touchPosition.y - _touchOrigin.y;

            // The drag distance is taken as a fraction of the screen width. For example, 50 px on
            // a 1000 px wide screen gives 0.05. Past LevelSelectMaxPctOfWidthToClick, the gesture
            // counts as a slide, not a tap.
            if (Vector3.Distance(touchPosition, _touchOrigin) / Screen.width > ScriptableObjectsManager.Settings.LevelSelectMaxPctOfWidthToClick)
            {
                // Slide
                _isDoingHorizontalSlide = true;
            }

            // Only mostly horizontal drags move the panel; mostly vertical drags leave it in
            // place.
            if (Mathf.Abs(dragX) > Mathf.Abs(dragY))
            {
                DoHorizontalSlide(dragX);
            }
        }
        else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
        {
            // Resetting the previous x makes the next drag start its steps from 0, and the panel
            // eases back to x 0.
            _isSliding = false;
            _isDoingHorizontalSlide = false;
            _previousHorizontalSlideX = 0;
            LevelsPanel.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutCirc);
        }
    }

    /// <summary>
    /// Performs an horizontal slide.
    /// </summary>
    /// <param name="x">The X position of the slide.</param>
    private void DoHorizontalSlide(float x)
    {
        // x is the total drag since the press, so it is divided by the screen width to compare
        // against the slide threshold.
        float xPct = x / Screen.width;

        // Moves are additive, so only the change is applied. Drags of 30 then 50 move the panel by
        // 30 and then by 20.
        float deltaX = x - _previousHorizontalSlideX;
        _previousHorizontalSlideX = x;
        LevelsPanel.transform.DOBlendableLocalMoveBy(new Vector3(deltaX, 0, 0), 0.1f);

        CanvasGroup canvasGroup = LevelsPanel.SafeGetComponent<CanvasGroup>();
        float alpha;
        float slideMaxPct = ScriptableObjectsManager.Settings.LevelSelectPctOfWidthToSlide;
        if (xPct > 0)
        {
            // DataHelper.Map receives the drag fraction with ranges that pair zero drag with 0.8
            // and the slide threshold with 0, so the panel fades as the drag grows in either
            // direction.
            alpha = DataHelper.Map(xPct, 0, slideMaxPct, 0.8f, 0);
        }
        else
        {
            alpha = DataHelper.Map(xPct, -slideMaxPct, 0, 0, 0.8f);
        }

        canvasGroup.DOFade(alpha, 0.1f);

        // Check if we've slided enough to change level
        if (xPct > slideMaxPct)
        {
            _isSliding = false;
            _isDoingHorizontalSlide = false;
            PreviousButtonClickHandler();
        }
        else if (xPct < -slideMaxPct)
        {
            _isSliding = false;
            _isDoingHorizontalSlide = false;
            NextButtonClickHandler();
        }
    }

    /// <summary>
    /// Covers the screen with a 0.4 s fade to opaque, forces a garbage collection, and then raises
    /// OnEndTransitionEvent.
    /// </summary>
    private void NavigationController_OnStartTransitionEvent(object sender, EventArgs e)
    {
        LoadingOverImage.SetAlpha(0);
        LoadingOverImage.gameObject.SetActive(true);
        LoadingOverImage.DOFade(1, 0.4f).OnComplete(
            () =>
            {
                // Force clear memory
                GC.Collect();
                RaiseOnEndTransitionEvent();
            }
        );
    }

    public event EventHandler OnEndTransitionEvent;

    private void RaiseOnEndTransitionEvent()
    {
        // Copying the delegate first means a handler removed between the null check and the call
        // cannot cause a null invocation.
        EventHandler handler = OnEndTransitionEvent;
        if (handler != null)
        {
            handler(this, new EventArgs());
        }
    }

    /// <summary>
    /// Setups the level select page.
    /// </summary>
    private IEnumerator Setup(int chapterNumber)
    {
        // Blocks input for the whole rebuild, including the one-frame wait below.
        _isSetupComplete = false;

        UserDataManager.CurrentChapter = chapterNumber;

        // Remove all children in the current panel
        LevelsPanel.DestroyChildren();
        // DOKill(false) stops running tweens on the panel without completing them, so the new move
        // back to x 0 over 1 s is not fought by an old one.
        LevelsPanel.transform.DOKill(false);
        LevelsPanel.transform.DOLocalMoveX(0, 1).SetEase(Ease.OutCirc);

        Title.text = GameDataHelper.ToRoman(UserDataManager.CurrentChapter);
        // The previous and next buttons show only when a neighbouring chapter exists.
        PreviousButton.SetActive(UserDataManager.CurrentChapter > 1);
        NextButton.SetActive(UserDataManager.CurrentChapter < ScriptableObjectsManager.Settings.NbChapters);

        // Instantiate the level panels
        _nbLevelsInChapter = UserDataManager.GetNumberOfLevelsInChapter(UserDataManager.CurrentChapter);
        // Each button's animation starts 0.05 s after the one before it. For example, level 1
        // waits 0.25 s and level 5 waits 0.45 s.
        float delay = 0.25f; // The first animation is delayed for a better synchro with the level select page animation
        const float addedDelayPerElement = 0.05f;
        for (int i = 1; i <= _nbLevelsInChapter; i++)
        {
            GameObject levelControl = Instantiate(LevelControlPrefab);
            levelControl.transform.SetParent(LevelsPanel.transform);
            bool isLevelLocked = UserDataManager.IsLevelLocked(UserDataManager.CurrentChapter, i);

            // The controller is used without a null check, so LevelControlPrefab must carry a
            // LevelButtonController.
            LevelButtonController controller = levelControl.SafeGetComponent<LevelButtonController>();
            // Passing this page lets each button report clicks back through OnLevelButtonClicked.
            controller.Setup(UserDataManager.CurrentChapter, UserDataManager.GetLevelMission(UserDataManager.CurrentChapter, i), this, delay, isLevelLocked);
            delay = delay + addedDelayPerElement;
        }

        // Configure the ObjectivesCounterPanel
        CanvasGroup objectivesCp = ObjectivesCounterPanel.GetComponent<CanvasGroup>();
        objectivesCp.alpha = 0;
        objectivesCp.DOFade(1, 0.5f).SetDelay(0.5f);
        int nbGoals = UserDataManager.GetNumberOfGoalsInChapter(UserDataManager.CurrentChapter);
        int nbGoalsDone = UserDataManager.GetNumberOfGoalsCompletedInChapter(UserDataManager.CurrentChapter);
        // Shows completed goals over total goals, for example "3/10".
        ObjectivesCounterText.text = nbGoalsDone + "/" + nbGoals;

        // Selection and highlighting wait until the end of this frame, and input stays blocked by
        // _isSetupComplete until then.
        yield return new WaitForEndOfFrame();

        // CurrentLevel is 1-based; a value of 0 or less falls back to the first button.
        _currentlySelectedIndex = UserDataManager.CurrentLevel - 1;
        if (_currentlySelectedIndex < 0) _currentlySelectedIndex = 0;
        HighlightCurrentlySelectedLevel();

        _isSetupComplete = true;
    }

    /// <summary>
    /// Highlights the level that's currently selected
    /// </summary>
    private void HighlightCurrentlySelectedLevel()
    {
        // Exactly the child whose index matches the selection is highlighted, and children without
        // a LevelButtonController are skipped.
        for (int i = 0; i < LevelsPanel.transform.childCount; i++)
        {
            LevelButtonController c = LevelsPanel.transform.GetChild(i).gameObject.SafeGetComponent<LevelButtonController>();
            if (c != null)
            {
                if (i == _currentlySelectedIndex)
                {
                    c.Highlight();
                }
                else
                {
                    c.StopHighlight();
                }
            }
        }
    }

    /// <summary>
    /// Callback method called when a LevelButtonController has been clicked
    /// </summary>
    /// <param name="chapterNb">The chapter number</param>
    /// <param name="levelNb">The level number</param>
    public void OnLevelButtonClicked(int chapterNb, int levelNb)
    {
        if (!_isDoingHorizontalSlide)
        {
            _soundManager.PlayButtonClickedSound();
            // The lock check reads UserDataManager.CurrentChapter with levelNb, while PlayLevel
            // receives chapterNb. A locked level wiggles the full product button instead of
            // opening.
            if (UserDataManager.IsLevelLocked(UserDataManager.CurrentChapter, levelNb))
            {
                StartCoroutine(DoOscilationOnFullProductPageButton());
            }
            else
            {
                _navigationController.PlayLevel(chapterNb, levelNb);
            }
        }
    }

    private IEnumerator DoOscilationOnFullProductPageButton()
    {
        // Tilts the button to -2° over 0.1 s, then swings it to +2° and -2° (0.2 s each) twice,
        // then returns it to 0°, for about 1.1 s in all.
        FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, -2), 0.1f, RotateMode.Fast).SetEase(Ease.InOutCubic);
        yield return new WaitForSeconds(0.1f);
        Sequence s = DOTween.Sequence();
        s.Append(FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, 2), 0.2f, RotateMode.Fast).SetEase(Ease.InOutCubic));
        s.Append(FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, -2), 0.2f, RotateMode.Fast).SetEase(Ease.InOutCubic));
        s.SetLoops(2, LoopType.Restart).OnComplete(() =>
        {
            FullProductPageButton.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f, RotateMode.Fast).SetEase(Ease.InOutCubic);
        });
    }

    public void PreviousButtonClickHandler()
    {
        // Does nothing in chapter 1. Otherwise it resets CurrentLevel to 1 so Setup selects the
        // first button, unless a caller overwrites CurrentLevel afterwards.
        if (UserDataManager.CurrentChapter > 1)
        {
            if (_soundManager != null)
            {
                _soundManager.PlayButtonClickedSound();
            }

            UserDataManager.CurrentLevel = 1;
            StartCoroutine(Setup(UserDataManager.CurrentChapter - 1));
        }
    }

    public void NextButtonClickHandler()
    {
        // Does nothing in the last chapter. Otherwise, Setup moves to the next chapter and selects
        // its first level.
        if (UserDataManager.CurrentChapter < ScriptableObjectsManager.Settings.NbChapters)
        {
            if (_soundManager != null)
            {
                _soundManager.PlayButtonClickedSound();
            }

            UserDataManager.CurrentLevel = 1;
            StartCoroutine(Setup(UserDataManager.CurrentChapter + 1));
        }
    }

    public void SettingsButtonClickHandler()
    {
        if (_soundManager != null)
        {
            _soundManager.PlayButtonClickedSound();
        }

        // ShowOrHide toggles the settings panel, so the same button both opens and closes it.
        SettingsPanel.GetComponent<SettingsPanel>().ShowOrHide();
    }

    public void AchievementsButtonClickHandler()
    {
        if (_soundManager != null)
        {
            _soundManager.PlayButtonClickedSound();
        }

        _achievementsManager.DisplayAchievementsList();
    }

    public void OnDebugButtonClickHandler()
    {
    }
}
