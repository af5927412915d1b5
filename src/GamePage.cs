/*
 * Runs the in-game screen: Awake caches the panel controllers and makes sure an InputManager
 * exists, Start fetches the global controllers and resets the audio, and the InitGame coroutine
 * waits for GameManager to set up and enter the level before opening the first player turn. Each
 * frame ManageInput reads touch, mouse, keyboard and Rewired player actions, sends menu shortcuts
 * to the panel handlers and, depending on _boardInputMode, turns directions and buttons into hero
 * moves, bag selection and activation, or target tile choices for GameManager. Sending an input
 * stops listening until GameManager calls one of the public On... methods back, and an input that
 * arrives while not listening is kept as a single waiting action that is replayed later. The class
 * also shows and hides the in-game panels, plays the tutorial help animations, and fades the
 * loading background in during navigation transitions before raising OnEndTransitionEvent.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Rewired;
using System.Collections;
using System.Linq;

/** 
 * Manages all in-game ingrediants : input, initialization, base behaviours.
 * This is the most important GameObject in the game.
 */
[DisallowMultipleComponent]
public class GamePage : MonoBehaviour
{
    #region EXPOSED FIELDS
    /// <summary>
    /// While LoadingBackground or OverCanvas is active in the hierarchy, ManageInput returns before
    /// reading any input, so these two objects also act as input locks.
    /// </summary>
    [Header("Objects")]
    public GameObject LoadingBackground;
    public GameObject OverCanvas;

    [Header("UI")]
    public GameObject RestartButton;
    public GameObject MainPanel;
    public GameObject RatingPanel;
    public GameObject InfoPanel;
    public GameObject BagPanel;
    public GameObject ObjectivesButtonPanel;
    public GameObject ObjectivesPanel;
    public GameObject EffectiveMolusOnHeroPanel;
    public GameObject SettingsPanel;
    public GameObject AboutPanel;
    public GameObject NbMovesPanel;
    public Text NbMovesText;
    public GameObject LevelNumberPanel;
    public Text LevelNumberText;
    public Image BagPanelHelpImage;
    public Image SwitchBagPanelHelpImage;
    public Image GenericTVRemoteHelpImageStep1;
    public Image GenericTVRemoteHelpImageStep2;
    public GameObject MolusTutorialTargetArrow;

    /// <summary>
    /// Serialized but not read by any method of this class.
    /// </summary>
    [SerializeField]
    private Image _objectivesHelpImage;
    [SerializeField]
    private GameObject _confirmExitPanel;

    [Header("Prefabs")]
    public GameObject InputManagerPrefab;
    public Sprite JoystickHelpImage;
    public Sprite KeyboardHelpImage;
    #endregion

    #region FIELDS
    // Inputs.
    private Vector2 _touchOrigin = Vector2.zero;
    /// <summary>
    /// Master gate for board input: when false, new inputs are queued in _waitingAction instead of
    /// being sent to GameManager.
    /// </summary>
    private bool _listenToUserInput = false;
    /// <summary>
    /// Chooses how direction and action inputs are read: hero moves, cursor over targetable tiles,
    /// or moving the highlight between bag actions.
    /// </summary>
    private BoardInputModeEnum _boardInputMode;
    /// <summary>
    /// Separate from _listenToUserInput: it stays false after a hero move is accepted until the
    /// next StartPlayerTurn, so bag items can't be used mid-turn.
    /// </summary>
    private bool _listenToMolusManualActivation = false;
    /// <summary>
    /// -1 means no bag selection is in progress; any other value is the highlighted bag index, and
    /// OnManualMolusActivationCancelled reads it to return to selection mode.
    /// </summary>
    private int _currentMolusSelectionIndex = -1;
    /// <summary>
    /// _isSliding and _slideStartTime track one swipe between its Began phase and the point where
    /// it produces a direction, times out or ends.
    /// </summary>
    private bool _isSliding = false;
    private float _slideStartTime = 0;
    private InputControllerEnum _lastDirectionInputController;
    /// <summary>
    /// Sticky: once set to true by the LastDirectionInputController setter it is never set back to
    /// false.
    /// </summary>
    private bool _hasAlreadMovedUsingKeyboardOrJoystick = false;
    /// <summary>
    /// Joystick edge detection: after a stick move this is false until both axes return near the
    /// centre, so holding the stick triggers only one move.
    /// </summary>
    private bool _hasResetJoystickMoveSinceLastMove = true;
    /// <summary>
    /// Holds at most one queued input; a newer input made while not listening replaces the older
    /// one.
    /// </summary>
    private WaitingAction _waitingAction;

    // Objects.
    private GameObject _molusTutorialArrow;
    /// <summary>
    /// The looping sway tween of the bag help image; it is killed before a new one starts so two
    /// sways never fight over the same rotation.
    /// </summary>
    private Sequence _molusTutorialSwing;

    // Controllers.
    private GameManager _gameManager;
    private SoundManager _soundManager;
    private CutscenesManager _cutscenesManager;
    private NavigationController _navigationController;
    private BagPanelController _bagPanelController;
    private EffectiveMolusPanelController _effectiveMolusPanelController;
    private MainPanel _mainPanel;
    private GoalsButtonController _objectivesButtonPanel;
    private ObjectivesPanel _objectivesPanel;
    private CanvasGroup _levelNumberCanvas;
    private CanvasGroup _nbMovesCanvas;

    // Player.
    private Player _player;
    #endregion

    #region METHODS
    #region UNITY
    /** 
     * On Awake, get fields and store their value in cache.
     */
	void Awake () 
    {
        // SafeGetComponent is used for components expected on this same object; the panel
        // controllers are read from the GameObjects assigned in the inspector.
        _gameManager = gameObject.SafeGetComponent<GameManager>();
        _navigationController = gameObject.SafeGetComponent<NavigationController>();
        _bagPanelController = BagPanel.GetComponent<BagPanelController>();
        _effectiveMolusPanelController = EffectiveMolusOnHeroPanel.GetComponent<EffectiveMolusPanelController>();
        _mainPanel = MainPanel.GetComponent<MainPanel>();
        _objectivesButtonPanel = ObjectivesButtonPanel.GetComponent<GoalsButtonController>();
        _objectivesPanel = ObjectivesPanel.GetComponent<ObjectivesPanel>();

        // The prefab is only created when this object carries no InputManager.
        if (!gameObject.HasComponent<InputManager>())
        {
            Instantiate(InputManagerPrefab);
        }
        // All Rewired reads in this class go through player 0.
        _player = ReInput.players.GetPlayer(0);
        
        StoreManager.ClearRichPresence();
	}
	
    /** 
     * Start to init game completely.
     */
	void Start ()
    {
        // The global controllers object is looked up by tag; the settings and sound managers on it
        // are optional and only log a warning when absent.
        GameObject globalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
		_cutscenesManager = globalControllers.SafeGetComponent<CutscenesManager>();
        SettingsManager settingsManager = globalControllers.SafeGetComponent<SettingsManager>();
        if (settingsManager != null)
        {
            settingsManager.UpdateQualitySettings();
        }
        else
        {
            DebugHelper.LogWarning("GamePage Start couldn't get SettingsManager");
        }

        _soundManager = globalControllers.SafeGetComponent<SoundManager>();
        if (_soundManager != null)
        {
			_soundManager.StopAllSounds ();
		    _soundManager.SwitchToAmbience();
        }
        else
        {
            DebugHelper.LogWarning("GamePage Start couldn't get SoundManager");
        }

		StartCoroutine(InitGame());
    }

    /** 
     * Executed every frame to manage inputs.
     */
    void Update()
    {
        // ManageInput never reaches a yield return, so StartCoroutine runs it to completion within
        // this call, once per frame.
        StartCoroutine(ManageInput()); 
    }

    /** 
     * Executed when this object is enabled.
     */
    void OnEnable()
    {
        // These subscriptions are undone in OnDisable; OnDisable also removes the navigation
        // transition handler, which is only added by the restart and level select handlers.
        _bagPanelController.MolusClickedEvent += OnMolusClickedEvent;
		SettingsPanel.GetComponent<SettingsPanel>().OnCloseOverPanelEvent += OnCloseOverPanel;
		AboutPanel.GetComponent<AboutPanel>().OnCloseOverPanelEvent += OnCloseOverPanel;
    }

    /** 
     * Executed when this object is disabled.
     */
    void OnDisable()
    {
        if (AboutPanel != null)
        {
            AboutPanel.GetComponent<AboutPanel>().OnCloseOverPanelEvent -= OnCloseOverPanel;
        }

        if (SettingsPanel != null)
        {
            SettingsPanel.GetComponent<SettingsPanel>().OnCloseOverPanelEvent -= OnCloseOverPanel;
        }

        _bagPanelController.MolusClickedEvent -= OnMolusClickedEvent;

        // Fix : game can still be in transit when page is destroyed
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;

        // Puts the shared underwater and shadow materials back to the swimming pool colours,
        // undoing whatever SetUnderwaterMaterialColor chose for this level.
        ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorPool;
        ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorPool;
    }

    /** 
     * Init the game.
     */
    System.Collections.IEnumerator InitGame()
	{
        // A player who has not finished level 1 is always sent to chapter 1, level 1, whatever
        // chapter and level were stored.
        if (!UserDataManager.UserAppData.HasFinishedLevel1)
        {
            UserDataManager.CurrentChapter = 1;
            UserDataManager.CurrentLevel = 1;
        }

        // The materials must be coloured before GameManager builds the level so the first frames
        // already use the environment colours.
        SetUnderwaterMaterialColor();

        _levelNumberCanvas = LevelNumberPanel.GetComponent<CanvasGroup>();
        // Level number and move count start transparent; DisplayInGamePanels fades them in later
        // with DOTween.
        _levelNumberCanvas.alpha = 0;
        // Example: chapter 2, level 5 gives the roman numeral from GameDataHelper.ToRoman followed
        // by " - 5".
        LevelNumberText.text = GameDataHelper.ToRoman(UserDataManager.CurrentChapter) + " - " + UserDataManager.CurrentLevel.ToString();

        _nbMovesCanvas = NbMovesPanel.GetComponent<CanvasGroup>();
        _nbMovesCanvas.alpha = 0;
        // Zero moves shows as an empty text; see UpdateNbMovesPanel.
        UpdateNbMovesPanel(0);

        // Board setup must finish before the bag and objectives UI read NbInventorySlotsInLevel
        // and Level.Goals.
        yield return StartCoroutine(_gameManager.DoWaitSetupGame());

        // Setup ui
        _bagPanelController.Init(_gameManager.NbInventorySlotsInLevel);
        // The objectives button panel is only initialised for levels with more than one goal;
        // OpenOrCloseObjectivesPanel relies on IsInitialized to reject the button otherwise.
        if (_gameManager.Level.Goals.Count > 1)
        {
            List<GoalCompletionEnum> objectivesStates = _gameManager.Level.Goals.Select(e => e.GoalCompletion).ToList();
            _objectivesButtonPanel.Init(objectivesStates);
        }

        DisplayMainPanelButton();
        DisplayInGamePanels();
        // The loading background keeps blocking input until its 0.4 s fade ends and it is
        // deactivated.
        HideLoadingBackground();

        yield return StartCoroutine(_gameManager.DoWaitEnterCurrentPool(true));

        // Inputs made while the level was entering are dropped and any half-done swipe is cleared
        // before input is opened.
        RemoveWaitingAction();
        ResetSlide();
        StartPlayerTurn();
    }

    /** 
     * Immediately display loading screen.
     */
    void DisplayLoadingBackground()
    {
        SpriteRenderer spr = LoadingBackground.SafeGetComponent<SpriteRenderer>();
        if (spr != null)
        {
            // Killing the running tween stops a pending fade-out from deactivating the background
            // after it is shown, because a plain DOKill does not fire OnComplete.
            spr.DOKill();
            spr.SetAlpha(1f);
            LoadingBackground.SetActive(true);
        }
    }

    /** 
     * Hide loading screen
     */
    void HideLoadingBackground()
    {
        SpriteRenderer spr = LoadingBackground.SafeGetComponent<SpriteRenderer>();

        if (spr != null)
        {
            spr.DOKill();
            float fadeOutDuration = 0.4f;
            // Deactivation happens in OnComplete, so ManageInput keeps ignoring input for the
            // whole fade.
            spr.DOFade(0f, fadeOutDuration).OnComplete(() => LoadingBackground.SetActive(false));
        }
    }

    /** 
     * Set color of underwater material according to selected chapter.
     */
    void SetUnderwaterMaterialColor()
    {
        // The environment of the current level picks one of three pairs of colours from the
        // settings; any other value only logs an error and leaves the materials as they were.
        switch (UserDataManager.CurrentLevelEnvironment)
        {
            case LevelEnvironmentEnum.SwimmingPool:
                ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorPool;
                ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorPool;
                break;

            case LevelEnvironmentEnum.River:
                ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorRiver;
                ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorRiver;
                break;

            case LevelEnvironmentEnum.Sea:
                ScriptableObjectsManager.Effects.UnderwaterMaterial.color = ScriptableObjectsManager.Settings.UnderwaterColorSea;
                ScriptableObjectsManager.Effects.ShadowOnWaterMaterial.color = ScriptableObjectsManager.Settings.ShadowOnWaterColorSea;
                break;

            default:
                DebugHelper.LogError("SetUnderwaterMaterialColor : unknown chapter number : " + UserDataManager.CurrentChapter);
                break;
        }
    }

    /**
    * Alow input, etc.
    */
    public void StartPlayerTurn()
    {
        // Order: back to hero move mode first, then bag activations, then the input gate, so the
        // first input read already sees the right mode.
        _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
        StartListeningToMolusManualActivation();
        StartListeningToUserInput();
    }

    /**
    * Stop listening to User's keyboard input.
    */
    void StopListeningToUserInput()
    {
        _listenToUserInput = false;
        // Clearing the swipe state means a swipe started before input stopped cannot complete into
        // a move afterwards.
        _isSliding = false;
        _slideStartTime = 0;
    }

    /**
     * Start listening to User's keyboard input.
     */
    void StartListeningToUserInput()
    {
        _listenToUserInput = true;
    }

    void StartListeningToMolusManualActivation()
    {
        _listenToMolusManualActivation = true;
        // Enables the bag buttons too, so mouse clicks on them raise MolusClickedEvent again.
        _bagPanelController.EnableActions();
    }

    void StopListeningToMolusManualActivation()
    {
        _listenToMolusManualActivation = false;
        _bagPanelController.DisableActions();
    }

    void StartListeningToMoveMolusSelection(int startIndex)
    {
        _boardInputMode = BoardInputModeEnum.ListenToMoveMolusSelection;
        _currentMolusSelectionIndex = startIndex;
        // A zero-duration stop clears any old highlight at once before the start index is
        // highlighted.
        _bagPanelController.StopHighlightSelection(0f);
        _bagPanelController.StartHighlightSelection(_currentMolusSelectionIndex);
    }

    void StopListeningToMoveMolusSelection(float duration = 0.2f)
    {
        // Returning to hero mode with index -1 tells OnManualMolusActivationCancelled that no
        // selection was in progress.
        _currentMolusSelectionIndex = -1;
        _bagPanelController.StopHighlightSelection(duration);
        _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
    }

    void MoveMolusSelection(int newIndex)
    {
        _currentMolusSelectionIndex = newIndex;
        // Unlike the start of a selection, the old highlight fades out over 0.2 s while the new
        // index lights up.
        _bagPanelController.StopHighlightSelection(0.2f);
        _bagPanelController.StartHighlightSelection(_currentMolusSelectionIndex);
    }

    /** 
     * Manage victory actions
     */
    public IEnumerator ManageWin()
    {
        if (_soundManager != null)
        {
            _soundManager.SwitchToMusic();
        }

        // Cleared first so a single-goal level, or a level with no stored missions, plays the
        // cutscene with null completion data.
        _cutscenesManager.GoalsCompletion = null;
        if (_gameManager.Level.Goals.Count > 1)
        {
            Dictionary<int, GoalCompletionEnum> goals = UserDataManager.GetLevelMission
                (UserDataManager.CurrentChapter, UserDataManager.CurrentLevel).GetGoalMissions();
            if (goals != null)
            {
                List<GoalCompletionEnum> completion = new List<GoalCompletionEnum>();
                // Completion values are copied in the dictionary's enumeration order.
                foreach (KeyValuePair<int, GoalCompletionEnum> goal in goals)
                {
                    completion.Add(goal.Value);
                }
                _cutscenesManager.GoalsCompletion = completion;
            }
        }

        _cutscenesManager.PlayScene();
        // Waits one frame after starting the cutscene before the caller continues.
        yield return null;
    }

    /** 
     * Manage lost actions
     */
    public IEnumerator ManageLost()
    {
        // A lost level is restarted at once through the same path as the restart button, click
        // sound included.
        RestartButtonHandler();
        yield return null;
    }

    void DisplayMainPanelButton()
    {
        // Before level 1 is finished the main panel is never shown, which ManageInput takes into
        // account when it decides whether to read board input.
        if (UserDataManager.UserAppData.HasFinishedLevel1)
        {
            _mainPanel.Show();
        }
    }

    void HideMainPanelButton()
    {
        // If open, close first : button might not be set active (exit button weirdly not closable after first launch)
        if (_mainPanel.IsOpen)
        {
            _mainPanel.Close();
        }

        _mainPanel.Hide();
    }

    void DisplayInGamePanels()
    {
        // Each panel is shown only when the level uses it: bag slots, an active effect on the
        // hero, or more than one goal.
        if (_gameManager.NbInventorySlotsInLevel > 0)
        {
            _bagPanelController.Show();
        }

        if (_gameManager.HeroController.ActiveMolusEffect != null)
        {
            _effectiveMolusPanelController.Show();
        }

        if (_gameManager.Level.Goals.Count > 1)
        {
            _objectivesButtonPanel.Show();
        }

        if (UserDataManager.UserAppData.HasFinishedLevel1)
        {
            // DOKill stops a fade-out started by HideInGamePanels so it doesn't fight the 0.7 s
            // fade-in that begins after a 0.8 s delay.
            _levelNumberCanvas.DOKill();
            _levelNumberCanvas.DOFade(1f, 0.7f).SetDelay(0.8f);
        }

        // Display nb moves box if useful
        bool nbMovesDisplayOk = false;
        // The move count is shown when the setting forces it or when any goal from index 1 onwards
        // has a move-count aim; the first goal is never checked.
        if (ScriptableObjectsManager.Settings.AlwaysDisplayNbMoveInputs)
        {
            nbMovesDisplayOk = true;
        }
        else
        {
            for (int i = 1; i < _gameManager.Level.Goals.Count; ++i)
            {
                if (_gameManager.Level.Goals[i].ContainsMoveInputAim())
                {
                    nbMovesDisplayOk = true;
                    break;
                }
            }
        }

        if (nbMovesDisplayOk)
        {
            _nbMovesCanvas.DOKill();
            _nbMovesCanvas.DOFade(1f, 0.7f).SetDelay(0.8f);
        }
    }

    void HideInGamePanels()
    {
        // The bag and effect panels are hidden without clearing them, so DisplayInGamePanels can
        // bring them back as they were.
        _bagPanelController.Hide();
        _effectiveMolusPanelController.Hide(forceClear: false);
        _objectivesButtonPanel.Hide();

        // Level number and move count fade out over 0.3 s instead of being deactivated, so they
        // can be faded in again.
        _levelNumberCanvas.DOKill();
        _levelNumberCanvas.DOFade(0f, 0.3f);

        _nbMovesCanvas.DOKill();
        _nbMovesCanvas.DOFade(0, 0.3f);
    }

    /** 
     * Open or close main menu
     */
    public void OpenOrCloseMainPanel()
    {
        // If the main panel is not displayed, only an error sound plays.
        if (_mainPanel.IsDisplayed)
        {
            _soundManager.PlayButtonClickedSound();

            if (!_mainPanel.IsOpen)
            {
                HideInGamePanels();
                // The last direction input source is passed on so the panel can take it into
                // account when opening.
                _mainPanel.Open(_lastDirectionInputController);
            }
            else
            {
                _mainPanel.Close();
                DisplayInGamePanels();
            }
        }
        else
        {
            _soundManager.PlayErrorSound(1f);
        }
    }

    /** 
     * Open or close objectives panel
     */
    public void OpenOrCloseObjectivesPanel()
    {
        // Three outcomes: error sound when the objectives button was never initialised, opening
        // when closed and the level has several goals, closing and restoring the HUD when open.
        if (_objectivesButtonPanel.IsInitialized)
        {
            if (!_objectivesPanel.IsOpen)
            {
                if (_gameManager.Level.Goals.Count > 1)
                {
                    HideMainPanelButton();
                    HideInGamePanels();
                    // The panel is filled again on each opening from the current chapter, level
                    // and goal list.
                    _objectivesPanel.Setup(
                        UserDataManager.CurrentChapter,
                        UserDataManager.CurrentLevel,
                        _soundManager,
                        _navigationController,
                        _gameManager.Level.Goals);
                    _objectivesPanel.Show();
                }
                else
                {
                    _soundManager.PlayErrorSound(1f);
                }
            }
            else
            {
                _objectivesPanel.Hide();
                DisplayMainPanelButton();
                DisplayInGamePanels();
            }
        }
        else
        {
            _soundManager.PlayErrorSound(1f);
        }
    }

    /// <summary>
    /// Handles the close event of the settings and about panels and restores the HUD that
    /// SettingsButtonClickHandler hid.
    /// </summary>
    void OnCloseOverPanel(object sender, System.EventArgs e)
    {
        DisplayMainPanelButton();
        DisplayInGamePanels();
    }

    #endregion

    #region PUBLIC INTERFACE
    public IEnumerator DoWaitShowRatingPanel()
    {
        // The coroutine ends only once the rating panel reports it is no longer displayed.
        RatingPanel rp = RatingPanel.GetComponent<RatingPanel>();
        rp.Show();
        HideInGamePanels();
        HideMainPanelButton();
        // The objectives button object is deactivated outright and is not reactivated by this
        // method.
        _objectivesButtonPanel.gameObject.SetActive(false);
        yield return new WaitUntil(() => !rp.IsDisplayed);
    }

    /** 
     * Called by main menu button click
     * Either deploy or fold main menu
     */
    public void MainPanelButtonHandler()
    {
        OpenOrCloseMainPanel();
    }

    /** 
    * Called by objectives button click
    * Show explanation about one of the level's objectives.
    */
    public void ObjectivesButtonHandler()
    {
        OpenOrCloseObjectivesPanel();
    }

    /** 
     * Called by restart button click
	 * Main menu
     */
    public void RestartButtonHandler()
    {
        // Panels are hidden before navigation starts; the handler added below fades the loading
        // background in once the transition begins and then removes itself.
        _soundManager.PlayButtonClickedSound();

        _objectivesPanel.Hide();
        HideMainPanelButton();
        HideInGamePanels();

        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.PlayLevel(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel);
    }

    /**
     * Called by level select button
     * Main menu
     */
    public void LevelSelectButtonHandler()
    {
        // Same sequence as RestartButtonHandler, except that navigation goes to level selection
        // instead of reloading the current level.
        _soundManager.PlayButtonClickedSound();

        _objectivesPanel.Hide();
        HideMainPanelButton();
        HideInGamePanels();

        _navigationController.OnStartTransitionEvent += NavigationController_OnStartTransitionEvent;
        _navigationController.GoToLevelSelect();
    }

    /**
    * Called by settings button click
    * Show settings panel
    */
    public void SettingsButtonClickHandler()
    {
        _soundManager.PlayButtonClickedSound();

        HideMainPanelButton();
        HideInGamePanels();
        // The over panel's close event brings back what was hidden here through OnCloseOverPanel.
        SettingsPanel.GetComponent<SettingsPanel>().Show(_lastDirectionInputController);
    }

    public void OnRateYesButtonClick()
    {
        _gameManager.OpenStorePageForRating();
        RatingPanel.GetComponent<RatingPanel>().Hide();
    }
    #endregion

    #region PRIVATE METHODS
    #region INPUT
    /// <summary>
    /// Checks run in strict priority and each match ends the frame: loading or game over blocks
    /// everything, then restart, then an open objectives panel takes all input, then level select,
    /// objectives, pause, the main panel gate, waiting actions, and finally board input.
    /// </summary>
    IEnumerator ManageInput()
    {
        // If initializing, disallow input
        if (LoadingBackground.activeInHierarchy)
        {
            yield break;
        }

        // If game is over, disallow input
        if (OverCanvas.activeInHierarchy)
        {
            yield break;
        }

        // Restart level button
        if (_player.GetButtonUp("Restart") || Input.GetKeyUp(KeyCode.R))
        {
            RestartButtonHandler();
            yield break;
        }

        // Close objectives panel
        if(_objectivesPanel.IsOpen)
        {
            // With the objectives panel open, only its close inputs are read; everything else is
            // ignored until it closes.
            if(_player.GetButtonUp("Objectives") || Input.GetKeyUp(KeyCode.O) ||
                _player.GetButtonDown("Use") || Input.GetKeyUp(KeyCode.Escape))
            {
                ObjectivesButtonHandler();
            }

            yield break;
        }

        // Level Select
        if (_player.GetButtonUp("Level Select") || Input.GetKeyUp(KeyCode.L) ||
            (Input.GetKeyUp(KeyCode.Escape) && _boardInputMode == BoardInputModeEnum.ListenToMoveHero))
        {
            LevelSelectButtonHandler();
            yield break;
        }

        // Show objectives panel
        if (_player.GetButtonUp("Objectives") || Input.GetKeyUp(KeyCode.O) || _player.GetButtonLongPress("Use"))
        {
            ObjectivesButtonHandler();
            yield break;
        }

        // Pause button
        if (_player.GetButtonUp("Menu"))
        {
            MainPanelButtonHandler();
            yield break;
        }

        // If main panel is hidden or open, don't manage inputs
        bool isChapter1Level1 = UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == 1;
        if ((!_mainPanel.IsDisplayed || _mainPanel.IsOpen) && (!isChapter1Level1 || UserDataManager.UserAppData.HasFinishedLevel1))
        {
            yield break;
        }

        // Manage waiting action (slow time)
        if (!_listenToUserInput && _waitingAction != null)
        {
            Time.timeScale = ScriptableObjectsManager.Settings.TimeScaleWhenPlayingWaitingActions;
            yield break;
        }

        // Manage waiting action
        if (_waitingAction != null)
        {
            // Listening again: normal time resumes and the queued input is replayed once as if
            // just typed, then cleared.
            Time.timeScale = 1f;

            if (_waitingAction.Type == WaitingActionTypeEnum.MoveHero)
            {
                // The stored int is the DirectionEnum value cast back; for manual activation it is
                // the bag index, -1 meaning "pick one".
                HandleMoveHeroInput((DirectionEnum)_waitingAction.Value);
            }
            else if (_waitingAction.Type == WaitingActionTypeEnum.ManualMolusActivation)
            {
                AttemptManualMolusActivationInput(_waitingAction.Value);
            }
            else
            {
                DebugHelper.LogWarning("Unknown waiting action type : " + _waitingAction.Type);
            }

            RemoveWaitingAction();
            yield break;
        }

        // Detect inputs
        DirectionEnum direction = MonitorDirectionInput();

        // A. Listen to input...
        //  Resume time
        if (_listenToUserInput)
        {
            Time.timeScale = 1f;

            // a. Handle input...
            // Move hero
            switch (_boardInputMode)
            {
                case BoardInputModeEnum.ListenToMoveHero:
                    // Check inputs
                    if (direction != DirectionEnum.None)
                    {
                        HandleMoveHeroInput(direction);
                    }
                    else if (Input.GetKeyUp(KeyCode.Space) || _player.GetButtonUp("Select"))
                    {
                        AttemptManualMolusActivationInput(-1);
                    }
                    break;

                //Select a tile.
                case BoardInputModeEnum.ListenToTarget:
                    // In target mode a click is taken as a tile choice unless the pointer is over
                    // UI; touch uses the first finger's id for that check.
                    if (Input.GetMouseButtonDown(0))
                    {
                        // If user taps on a UI object, don't register the input
						if (Input.touchCount > 0) 
						{
							if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
							{
								yield break;
							}
						}
						else
						{
							if (EventSystem.current.IsPointerOverGameObject())
							{
								yield break;
							}
						}

						TileCoordinates selectedTile = null;
						RaycastHit hit;
						if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                        {
							// The collider hit must carry a SelectableTileController; its Coord is
							// sent to GameManager.
							selectedTile = hit.transform.gameObject.SafeGetComponent<SelectableTileController>().Coord;
							HandleSelectTargetInput(selectedTile);
                        }
                    }

                    // Check inputs
                    if (direction != DirectionEnum.None)
                    {
                        // Directions from keys or stick move the tile cursor; touch and mouse
                        // swipes are only read in hero mode, so they never reach this branch.
                        HandleMoveTargetableTileSelectionInput(direction);
                    }
                    else if (_player.GetButtonUp("Use") || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.KeypadEnter))
                    {
                        // The confirm buttons send null coordinates to
                        // GameManager.AttemptSelectTarget instead of a clicked tile.
                        HandleSelectTargetInput(null);
                    }
                    else if(_player.GetButtonUp("Cancel") || Input.GetKeyUp(KeyCode.Escape))
                    {
                        AttemptManualMolusCancellationInput();
                    }

                    break;

                case BoardInputModeEnum.ListenToMoveMolusSelection:

                    // Check direction inputs
                    if (direction != DirectionEnum.None)
                    {
                        int newMolusSelectionIndex = -1;

                        // Only Up and Down move the bag highlight; Left and Right leave the index
                        // at -1 and play the error sound.
                        if (direction == DirectionEnum.Up)
                        {
                            newMolusSelectionIndex = _bagPanelController.PreviousActionIndex(_currentMolusSelectionIndex);
                        }
                        else if (direction == DirectionEnum.Down)
                        {
                            newMolusSelectionIndex = _bagPanelController.NextActionIndex(_currentMolusSelectionIndex);
                        }

                        // -1 also comes back when PreviousActionIndex or NextActionIndex finds no
                        // further action, giving the same error sound.
                        if(newMolusSelectionIndex != -1)
                        {
                            MoveMolusSelection(newMolusSelectionIndex);
                        }
                        else
                        {
                            _soundManager.PlayErrorSound(1f);
                        }
                    }
                    else if(_player.GetButtonUp("Use") || _player.GetButtonUp("Select") || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.KeypadEnter))
                    {
                        AttemptManualMolusActivationInput(_currentMolusSelectionIndex);
                    }
                    else if(_player.GetButtonUp("Cancel") || Input.GetKeyUp(KeyCode.Escape))
                    {
                        StopListeningToMoveMolusSelection();
                    }

                    break;
            }

            yield break;
        }

        // B. Not listening : store input as waiting action
        if (_boardInputMode == BoardInputModeEnum.ListenToMoveHero)
        {
            // Move hero
            if (direction != DirectionEnum.None)
            {
                _waitingAction = new WaitingAction(WaitingActionTypeEnum.MoveHero, (int)direction);
            }
            // Activate molus manually
            else if (Input.GetKeyUp(KeyCode.Space) || _player.GetButtonUp("Select") || Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                // A queued activation is only kept when the bag has at least one action; -1 lets
                // AttemptManualMolusActivationInput choose the slot when it is replayed.
                if (_bagPanelController.NbActions > 0)
                {
                    _waitingAction = new WaitingAction(WaitingActionTypeEnum.ManualMolusActivation, -1);
                }
            }
        }
    }

    /// <summary>
    /// Returns at most one direction per frame; swipes are tried first in hero mode, then arrow
    /// keys, then the stick.
    /// </summary>
    DirectionEnum MonitorDirectionInput()
    {
        DirectionEnum direction = DirectionEnum.None;

        if (_boardInputMode == BoardInputModeEnum.ListenToMoveHero)
        {
            // Only the first touch is tracked; any touch present marks Touch as the last input
            // source, even on frames that give no direction.
            if (Input.touchCount > 0)
            {
                DirectionEnum touchDirection = DirectionEnum.None;

                UnityEngine.Touch userTouch = Input.touches[0];
                touchDirection = ManageSlide(userTouch.fingerId, userTouch.position, userTouch.phase);
                direction = touchDirection;
                LastDirectionInputController = InputControllerEnum.Touch;
                return direction;
            }
            else
            {
                DirectionEnum mouseDirection = DirectionEnum.None;
                if (Input.GetMouseButtonDown(0))
                {
                    // The mouse feeds ManageSlide the same phases as a finger; the id 10 is passed
                    // but ManageSlide does not read it.
                    mouseDirection = ManageSlide(10, Input.mousePosition, TouchPhase.Began);
                }
                else if (Input.GetMouseButton(0))
                {
                    mouseDirection = ManageSlide(10, Input.mousePosition, TouchPhase.Moved);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    mouseDirection = ManageSlide(10, Input.mousePosition, TouchPhase.Ended);
                }
                direction = mouseDirection;
                // Unlike touch, the mouse is only recorded as the input source when it actually
                // produced a direction.
                if (direction != DirectionEnum.None)
                {
                    LastDirectionInputController = InputControllerEnum.Mouse;
                }
            }
        }

        if (direction == DirectionEnum.None)
        {
            // Arrow keys fire on key release, so a held key gives a single move.
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                direction = DirectionEnum.Left;
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                direction = DirectionEnum.Right;
            }
            else if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                direction = DirectionEnum.Up;
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                direction = DirectionEnum.Down;
            }

            if (direction != DirectionEnum.None)
            {
                LastDirectionInputController = InputControllerEnum.Keyboard;
            }
            else if(_hasResetJoystickMoveSinceLastMove)
            {
                // Either a Rewired button release or an axis beyond ControllerMoveThreshold
                // counts, tested in the order left, right, up, down; the first match wins.
                if (_player.GetButtonUp("Move Left") || _player.GetAxis("Move Horizontal") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold)
                {
                    direction = DirectionEnum.Left;
                }
                else if (_player.GetButtonUp("Move Right") || _player.GetAxis("Move Horizontal") > ScriptableObjectsManager.Settings.ControllerMoveThreshold)
                {
                    direction = DirectionEnum.Right;
                }
                else if(_player.GetButtonUp("Move Up") || _player.GetAxis("Move Vertical") > ScriptableObjectsManager.Settings.ControllerMoveThreshold)
                {
                    direction = DirectionEnum.Up;
                }
                else if(_player.GetButtonUp("Move Down") || _player.GetAxis("Move Vertical") < -ScriptableObjectsManager.Settings.ControllerMoveThreshold)
                {
                    direction = DirectionEnum.Down;
                }

                if(direction != DirectionEnum.None)
                {
                    // Immediately lock for next input
                    _hasResetJoystickMoveSinceLastMove = false;
                    LastDirectionInputController = InputControllerEnum.Joystick;
                }
            }
            else if(System.Math.Abs(_player.GetAxis("Move Horizontal")) < 0.25f && System.Math.Abs(_player.GetAxis("Move Vertical")) < 0.25f)
            {
                // Reset controller if stayed in idle position for at least one frame
                _hasResetJoystickMoveSinceLastMove = true;
            }
        }

        return direction;
    }

    void ResetSlide()
    {
        // Dropping the swipe state makes the next touch or click start a fresh gesture.
        _isSliding = false;
        _slideStartTime = 0;
    }

    /** 
     * Manage user slide gestures
     */
    DirectionEnum ManageSlide(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        // A direction is produced at most once per gesture: _isSliding is cleared as soon as one
        // is found, and later Moved phases are ignored until a new Began.
        DirectionEnum direction = DirectionEnum.None;

        // First touch : init values
        if (touchPhase == TouchPhase.Began)
        {
            _touchOrigin = touchPosition;
            _isSliding = true;
            _slideStartTime = Time.time;
        }
        // Manage move
        else if (_isSliding && touchPhase == TouchPhase.Moved)
        {
            // If movement doesn't last enough time, allow a new movement
            if (Time.time - _slideStartTime > ScriptableObjectsManager.Settings.MaximumDurationToSlide)
            {
                // A swipe that has run longer than MaximumDurationToSlide is dropped and gives no
                // direction, however far it goes afterwards.
                _isSliding = false;
            }
            else
            {
                Vector2 touchDestination = touchPosition;
                // The larger of the two displacements picks the axis, and the distance is divided
                // by the screen size. Example: a width of 1000 px and a 150 px move right with 20
                // px vertical is horizontal at 0.15, giving Right if MinimumMoveDistanceToSlide is
                // below 0.15.
                float swipeDistanceX = touchDestination.x - _touchOrigin.x;
                float swipeDistanceY = touchDestination.y - _touchOrigin.y;

                // Horizontal move
                if (Mathf.Abs(swipeDistanceX) > Mathf.Abs(swipeDistanceY))
                {
                    float normalizedHorizontalDistance = swipeDistanceX / Screen.width;

                    if (normalizedHorizontalDistance > ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide)
                    {
                        _isSliding = false;
                        direction = DirectionEnum.Right;
                    }
                    else if (normalizedHorizontalDistance < -ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide)
                    {
                        _isSliding = false;
                        direction = DirectionEnum.Left;
                    }
                }
                // Vertical move
                else
                {
                    // Screen y grows upwards, so a positive vertical distance means Up.
                    float normalizedVerticalDistance = swipeDistanceY / Screen.height;

                    if (normalizedVerticalDistance > ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide)
                    {
                        _isSliding = false;
                        direction = DirectionEnum.Up;
                    }
                    else if (normalizedVerticalDistance < -ScriptableObjectsManager.Settings.MinimumMoveDistanceToSlide)
                    {
                        _isSliding = false;
                        direction = DirectionEnum.Down;
                    }
                }
            }
        }
        // Manage move end
        else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
        {
            // Lifting or losing the finger before the threshold ends the gesture with no
            // direction.
            _isSliding = false;
        }

        return direction;
    }

    void OnMolusClickedEvent(object sender, System.EventArgs e)
    {
        // Clicks on bag buttons are ignored while input is closed; they are not queued as waiting
        // actions.
        if (_listenToUserInput)
        {
            int molusIndex = ((IntEventArgs)e).Value;
            // A click names its slot, and passing true leaves any keyboard bag selection or target
            // mode first.
            AttemptManualMolusActivationInput(molusIndex, true);
        }
    }

    /// <summary>
    /// With index -1 the slot is chosen here: no action gives an error sound, one action is used
    /// directly, several open the selection highlight starting at FirstActionIndex. Example:
    /// NbActions 3 and FirstActionIndex 2 start the selection at index 2.
    /// </summary>
    void AttemptManualMolusActivationInput(int molusIndexIfAny = -1, bool shouldCancelListeningToMoveMolusSelection = false)
    {
        if (_listenToMolusManualActivation)
        {
            if (molusIndexIfAny == -1)
            {
                int firstMolusWithActions = _bagPanelController.FirstActionIndex;
                if (firstMolusWithActions != -1)
                {
                    _soundManager.PlayButtonClickedSound();

                    if (_bagPanelController.NbActions > 1)
                    {
                        StartListeningToMoveMolusSelection(firstMolusWithActions);
                    }
                    else
                    {
                        HandleManualMolusActivationInput(firstMolusWithActions);
                    }
                }
                else
                {
                    _soundManager.PlayErrorSound(1f);
                }
            }
            else
            {
                _soundManager.PlayButtonClickedSound();
                if (shouldCancelListeningToMoveMolusSelection)
                {
                    if (_boardInputMode == BoardInputModeEnum.ListenToMoveMolusSelection || _boardInputMode == BoardInputModeEnum.ListenToTarget)
                    {
                        StopListeningToMoveMolusSelection(0f);
                    }
                }
                HandleManualMolusActivationInput(molusIndexIfAny);
            }
        }
        else
        {
            _soundManager.PlayErrorSound(1f);
        }
    }

    void AttemptManualMolusCancellationInput()
    {
        // Cancellation is only allowed while bag activations are enabled; otherwise only an error
        // sound plays.
        if (_listenToMolusManualActivation)
        {
            HandleManualMolusCancellationInput();
        }
        else
        {
            _soundManager.PlayErrorSound(1f);
        }
    }

    public InputControllerEnum LastDirectionInputController
    {
        get { return _lastDirectionInputController; }
        // The setter is private; input monitoring sets it and it raises the keyboard or joystick
        // flag as a side effect.
        private set
        {
            _lastDirectionInputController = value;
            if (LastDirectionInputController == InputControllerEnum.Keyboard || LastDirectionInputController == InputControllerEnum.Joystick)
            {
                _hasAlreadMovedUsingKeyboardOrJoystick = true;
            }
        }
    }

    public bool HasAlreadyMovedUsingKeyboardOrJoystick
    {
        get { return _hasAlreadMovedUsingKeyboardOrJoystick; }
    }
    #endregion

    #region INPUT HANDLING
    /// <summary>
    /// Every handler that hands an input to GameManager closes input first; the matching On...
    /// callback from GameManager reopens it, and inputs in between become waiting actions.
    /// </summary>
    void HandleMoveHeroInput(DirectionEnum direction)
    {
        StopListeningToUserInput();
        _gameManager.AttemptMoveHero(direction);
    }

    void HandleManualMolusActivationInput(int molusIndex)
    {
        StopListeningToUserInput();
        _gameManager.AttemptManualMolusActivation(molusIndex);
    }

    void HandleManualMolusCancellationInput()
    {
        StopListeningToUserInput();
        _gameManager.AttemptManualMolusCancellation();
    }

    /// <summary>
    /// Moving the target cursor leaves input open, so several cursor moves can follow one another
    /// before a tile is confirmed.
    /// </summary>
    void HandleMoveTargetableTileSelectionInput(DirectionEnum direction)
    {
        _gameManager.AttemptMoveTargetableTileSelection(direction);
    }

    void HandleSelectTargetInput(TileCoordinates coord)
    {
        StopListeningToUserInput();
        _gameManager.AttemptSelectTarget(coord);
    }
    #endregion

    #region METHODS CALLED BY POOL MANAGER
    /// <summary>
    /// A refused input reopens input in the same mode it was made in, after an error sound.
    /// </summary>
    public void OnMoveHeroInputRefused()
    {
        _soundManager.PlayErrorSound(1f);
        StartListeningToUserInput();
    }

    /// <summary>
    /// Input stays closed here, and bag activations are turned off until the next StartPlayerTurn.
    /// </summary>
    public void OnMoveHeroInputAccepted()
    {
        StopListeningToMolusManualActivation();
    }

    public void OnSelectTargetInputRefused()
    {
        _soundManager.PlayErrorSound(1f);
        StartListeningToUserInput();
    }

    /// <summary>
    /// Input is not reopened here; only the mode goes back to hero moves.
    /// </summary>
    public void OnSelectTargetInputAccepted()
    {
        _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
    }

    public void OnManualMolusActivationCancelled()
    {
        // If the activation came from the bag selection, cancelling returns to it at the same
        // highlighted index; otherwise play goes back to hero moves.
        if(_currentMolusSelectionIndex != -1)
        {
            StartListeningToMoveMolusSelection(_currentMolusSelectionIndex);
        }
        else
        {
            _boardInputMode = BoardInputModeEnum.ListenToMoveHero;
        }
        StartListeningToUserInput();
    }

    public void OnManualMolusConsumed(bool willSkipTurn)
    {
        // Using an item ends bag activations for this turn and the selection mode; input is
        // reopened unless the item costs the turn.
        StopListeningToMolusManualActivation();
        StopListeningToMoveMolusSelection();
        if (!willSkipTurn)
        {
            StartListeningToUserInput();
        }
    }

    public void OnPlayerAttemptTargetSelection()
    {
        // A queued hero move is dropped so it cannot be replayed as a target cursor move.
        RemoveWaitingAction();
        _boardInputMode = BoardInputModeEnum.ListenToTarget;
        StartListeningToUserInput();
    }

    public void OnPlayerTakePortal()
    {
        RemoveWaitingAction();
        ResetSlide();
        // Taking a portal opens a fresh turn the same way the end of InitGame does.
        StartPlayerTurn();
    }
    #endregion

    public void RemoveWaitingAction()
    {
        _waitingAction = null;
    }

    /// <summary>
    /// Runs once per subscription made by the restart or level select handlers and removes itself,
    /// so a later transition won't fade the screen again.
    /// </summary>
    void NavigationController_OnStartTransitionEvent(object sender, System.EventArgs e)
    {
        // Stop listening to the transition event
        _navigationController.OnStartTransitionEvent -= NavigationController_OnStartTransitionEvent;

        // Do fade in
        SpriteRenderer spr = LoadingBackground.GetComponent<SpriteRenderer>();
        float fadeDuration = 0.3f;
        spr.DOKill();
        // The background fades from fully transparent to opaque over 0.3 s; while active it also
        // blocks input, and only when fully covered is OnEndTransitionEvent raised.
        spr.SetAlpha(0f);
        LoadingBackground.SetActive(true);
        spr.DOFade(1f, fadeDuration).OnComplete(() => RaiseOnEndTransitionEvent());
    }

    public event System.EventHandler OnEndTransitionEvent;
    void RaiseOnEndTransitionEvent()
    {
        // Without subscribers nothing is raised.
        if (OnEndTransitionEvent != null)
        {
            OnEndTransitionEvent(this, new System.EventArgs());
        }
    }

    /// <summary>
    /// The bag panel jumps 20 units right and scales to 1.7 then back to 1 after a 0.7 s delay, so
    /// the second scale starts once the 0.3 s first one has ended. Keyboard and joystick show a
    /// swinging help image; mouse and touch show an arrow instead.
    /// </summary>
    public IEnumerator DoDisplayMolusTutorialOnBagPanel()
    {
        // Do 'shake'
        BagPanel.transform.DOBlendableLocalMoveBy(new Vector3(20f, 0f, 0f), 0.3f);
        BagPanel.transform.DOScale(new Vector3(1.7f, 1.7f, 1f), 0.3f);
        BagPanel.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.7f);

        // Display etiquette or ball dropping
        bool shouldDisplayBallDropping = false;
        Image helpImage = GetBagPanelHelpImage();
        if (_lastDirectionInputController == InputControllerEnum.Joystick)
        {
            helpImage.sprite = JoystickHelpImage;
            shouldDisplayBallDropping = true;
        }
        else if (_lastDirectionInputController == InputControllerEnum.Keyboard)
        {
            helpImage.sprite = KeyboardHelpImage;
            shouldDisplayBallDropping = true;
        }
        else
        {
            // Mouse or touch input : arrow near bag panel
            Vector3 arrowPos = new Vector2(0, BagPanel.transform.position.y - 2f);
            // The arrow's local position is built from the bag panel's world y minus 2, with x at
            // 0.
            DisplayMolusTutorialArrowAtPosition(arrowPos);
        }

        // Animate helpImage only if necessary (arrow is only for PC/Mouse tutorial)
        if (shouldDisplayBallDropping)
        {
            // The image fades in over 1 s and is then parented to the bag panel, so it follows the
            // panel afterwards.
            helpImage.SetAlpha(0f);
            helpImage.gameObject.SetActive(true);
            helpImage.DOFade(1f, 1f);

            yield return new WaitForSeconds(1f);
            helpImage.transform.SetParent(BagPanel.transform);

            yield return new WaitForSeconds(0.5f);
            // Do swingy motion, ending the swing of an earlier display
            _molusTutorialSwing.Kill();
            // A first 0.4 s tilt to -6 degrees sets the start of the sway; the loop then goes to
            // +6 and back to -6, 0.8 s each way, one cycle every 1.6 s.
            helpImage.transform.DOLocalRotate(new Vector3(0f, 0f, -6f), 0.4f).SetEase(Ease.InOutCubic);
            yield return new WaitForSeconds(0.4f);
            // Continue swings
            Sequence s = DOTween.Sequence();
            s.Append(helpImage.transform.DOLocalRotate(new Vector3(0f, 0f, 6f), 0.8f).SetEase(Ease.InOutCubic));
            s.Append(helpImage.transform.DOLocalRotate(new Vector3(0f, 0f, -6f), 0.8f).SetEase(Ease.InOutCubic));
            // The swing loops forever, until HideMolusTutorialOnBagPanel or the next display.
            s.SetLoops(-1, LoopType.Restart);
            // Kept so HideMolusTutorialOnBagPanel or the next display can kill the loop.
            _molusTutorialSwing = s;
        }
    }

    public void HideMolusTutorialOnBagPanel()
    {
        if(_molusTutorialArrow != null)
        {
            // The arrow object is kept and only faded out, so DisplayMolusTutorialArrowAtPosition
            // can reuse it.
            Image helpImageArrow = _molusTutorialArrow.GetComponentInChildren<Image>();
            if(helpImageArrow != null)
            {
                helpImageArrow.DOKill();
                helpImageArrow.DOFade(0f, 0.2f);
            }
        }

        _molusTutorialSwing.Kill();
        Image helpImage = GetBagPanelHelpImage();
        // The fade only runs when the help image is active in the hierarchy; it is deactivated
        // once the 0.2 s fade completes.
        if(helpImage.gameObject.activeInHierarchy)
        {
            helpImage.DOFade(0f, 0.2f).OnComplete(() => helpImage.gameObject.SetActive(false));
        }
    }

    Image GetBagPanelHelpImage()
    {
        return BagPanelHelpImage;
    }

    public void DisplayMolusTutorialArrowAtPosition(Vector3 pos)
    {
        // The arrow is created only on the first call and parented without keeping world position,
        // so it uses the bag panel's local space; later calls move and fade in the same instance.
        if (_molusTutorialArrow == null)
        {
            _molusTutorialArrow = Instantiate<GameObject>(ScriptableObjectsManager.PrefabLibrary.MolusTutorialArrow);
            _molusTutorialArrow.transform.SetParent(BagPanel.transform, false);
        }

        RectTransform rt = _molusTutorialArrow.GetComponent<RectTransform>();
        if (rt != null)
        {
            rt.localPosition = pos;
        }

        Image helpImageArrow = _molusTutorialArrow.GetComponentInChildren<Image>();
        if (helpImageArrow != null)
        {
            helpImageArrow.SetAlpha(0f);
            // The arrow appears after a 0.7 s delay over 0.7 s, starting from transparent each
            // time.
            helpImageArrow.DOFade(1f, 0.7f).SetDelay(0.7f);
        }
    }

    public void DisplayMolusTutorialTargetArrowAtPosition(Vector3 pos)
    {
        // Unlike the bag arrow, this one is an existing scene object that is moved and activated,
        // not created.
        RectTransform rt = MolusTutorialTargetArrow.GetComponent<RectTransform>();
        if (rt != null)
        {
            rt.localPosition = pos;
        }

        MolusTutorialTargetArrow.SetActive(true);

        Image helpImageArrow = MolusTutorialTargetArrow.GetComponentInChildren<Image>();
        if (helpImageArrow != null)
        {
            helpImageArrow.SetAlpha(0f);
            helpImageArrow.DOFade(1f, 0.7f).SetDelay(0.7f);
        }
    }

    public void HideMolusTutorialArrowOnNPC()
    {
        // Only the arrow image is faded out; the object stays active.
        Image helpImageArrow = MolusTutorialTargetArrow.GetComponentInChildren<Image>();
        if (helpImageArrow != null)
        {
            helpImageArrow.DOKill();
            helpImageArrow.DOFade(0f, 0.2f);
        }
    }

    public IEnumerator DoInviteToRestart()
    {
        // Waits the configured delay before opening the main panel, through the same toggle as the
        // pause button, with its click sound.
        yield return new WaitForSeconds(ScriptableObjectsManager.Settings.BallTutorialRestartOnWrongTargetDelay);

        // Open panel
        if (!_mainPanel.IsOpen)
        {
            OpenOrCloseMainPanel();
        }

        // Pulse restart button
        Image restartButtonImage = RestartButton.GetComponentInChildren<Image>();
        if (restartButtonImage != null)
        {
            // Ten yoyo loops of 0.3 s are five shrink-and-grow cycles, 3 s in total after a 0.8 s
            // delay; an even loop count leaves the button at its starting scale.
            restartButtonImage.transform.DOScale(0.8f, 0.3f).SetLoops(10, LoopType.Yoyo).SetDelay(0.8f);
        }
    }

    public void AddMolusButton(int index, Sprite sprite, int activationNb)
    {
        // The bag updates below are skipped quietly when the bag controller is missing.
        if (_bagPanelController != null)
        {
            _bagPanelController.AddMolusButton(index, sprite, activationNb);
        }
    }

    public void UpdateMolusDisplay(int index, int activationNb)
    {
        if (_bagPanelController != null)
        {
            _bagPanelController.UpdateDisplay(index, activationNb);
        }
    }

    public void RemoveMolusButtonAtIndex(int index)
    {
        if (_bagPanelController != null)
        {
            _bagPanelController.RemoveMolusButtonAtIndex(index);
        }
    }

    public IEnumerator DoWaitHighlightMolusButtonAtIndex(int index)
    {
        if (_bagPanelController != null)
        {
            // Completes when the bag panel's highlight coroutine ends; with no controller it ends
            // at once.
            yield return StartCoroutine(_bagPanelController.DoWaitHighlightMolusButtonAtIndex(index));
        }
    }

    public void StopHighlightMolusButtons()
    {
        _bagPanelController.StopHighlightMolusButtons();
    }

    public void OnEffectiveMolusSetOnHero(Sprite sprite, int lastForXTurns)
    {
        _effectiveMolusPanelController.SetupEffectiveMolus(sprite, lastForXTurns);
        _effectiveMolusPanelController.Show();
    }

    public void OnEffectiveMolusRemovedFromHero()
    {
        // forceClear is true here, unlike HideInGamePanels, which hides the effect panel without
        // clearing it.
        _effectiveMolusPanelController.Hide(forceClear: true);
    }

    public void OnEffectiveMolusUpdate(int lastForXTurns)
    {
        _effectiveMolusPanelController.UpdateBadge(lastForXTurns);
    }

    public void UpdateObjectiveIndicators(int indicatorIndex, GoalCompletionEnum goalCompletion)
    {
        _objectivesButtonPanel.UpdateCompletionAtIndex(indicatorIndex, goalCompletion);
    }

    public void UpdateNbMovesPanel(int nbMoves)
    {
        // Zero or less shows an empty text; for example 3 shows "3".
        NbMovesText.text = nbMoves > 0 ? nbMoves.ToString() : "";
    }
    #endregion

    #endregion
}
