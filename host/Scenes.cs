// Host part, in place of Unity's scene files: builds in code the objects each scene holds, wired as the inspector would, with blank art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.DeAudio;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The scene builders the host registers with the SceneManager. A builder makes each root object
/// inactive, adds and wires its components, then wakes the roots in order (camera and event system
/// first, the page last), so every Awake finds its inspector values set. Prefabs sit under an
/// inactive holder of the scene, so nothing on them runs and Instantiate gives active clones.
/// </summary>
public static class Scenes
{
    #region Scene names

    public const string NextChapterCutscene = "NextChapterCutscene";
    public static readonly string[] PoolCutscenes = { "PoolCutscene1", "PoolCutscene2" };
    public static readonly string[] RiverCutscenes = { "RiverCutscene1" };
    public static readonly string[] SeaCutscenes = { "SeaCutscene1" };

    /// <summary>
    /// Seconds a cutscene plays before it moves on to the next level.
    /// </summary>
    public const float CutsceneDuration = 3f;

    #endregion

    #region Fields

    private static readonly List<GameObject> _roots = new List<GameObject>();
    private static GameObject _prefabs;

    #endregion

    public static void RegisterAll()
    {
        SceneManager.RegisterScene("LoadingScene", BuildLoadingScene);
        SceneManager.RegisterScene("LevelSelectScene", BuildLevelSelectScene);
        SceneManager.RegisterScene("GameScene", BuildGameScene);
        SceneManager.RegisterScene(NextChapterCutscene, () => BuildCutscene(true));
        foreach (string name in PoolCutscenes.Concat(RiverCutscenes).Concat(SeaCutscenes))
        {
            SceneManager.RegisterScene(name, () => BuildCutscene(false));
        }
    }

    #region Loading scene

    /// <summary>
    /// The GlobalControllers object (kept across scenes by Main) and the loading page.
    /// </summary>
    private static void BuildLoadingScene()
    {
        Begin();
        MainCamera(false);

        GameObject globalControllers = Root("GlobalControllers");
        // The tag string is the one the settings name; the settings asset is only loaded by Main.
        globalControllers.tag = ScriptableObject.CreateInstance<SettingsSO>().GlobalControllersTag;
        globalControllers.AddComponent<Main>();
        globalControllers.AddComponent<SettingsManager>();
        WireSounds(globalControllers.AddComponent<SoundManager>());
        globalControllers.AddComponent<AchievementsManager>().Config = Enum.GetValues(typeof(AchievementEnum)).Cast<AchievementEnum>()
            .Select(a => new AchievementsStoreConfig { Achievement = a, StoresConfig = new List<SingleAchievementStoreConfig>(), DescriptionIfNoStore = a.ToString() })
            .ToList();
        CutscenesManager cutscenesManager = globalControllers.AddComponent<CutscenesManager>();
        cutscenesManager.NextChapterScene = new Cutscene { SceneName = NextChapterCutscene };
        cutscenesManager.PoolScenes = PoolCutscenes.Select(n => new Cutscene { SceneName = n }).ToArray();
        cutscenesManager.RiverScenes = RiverCutscenes.Select(n => new Cutscene { SceneName = n }).ToArray();
        cutscenesManager.SeaScenes = SeaCutscenes.Select(n => new Cutscene { SceneName = n }).ToArray();
        globalControllers.AddComponent<TmxController>();

        GameObject page = Root("LoadingPage");
        LoadingPage loadingPage = page.AddComponent<LoadingPage>();
        loadingPage.GlobalControllers = globalControllers;

        End();
    }

    /// <summary>
    /// A blank clip per Sound field (two per array): music and ambiences loop in their groups,
    /// the rest are one-second effects.
    /// </summary>
    private static void WireSounds(SoundManager soundManager)
    {
        soundManager.RandomSoundsMinFrequency = 10f;
        soundManager.RandomSoundsMaxFrequency = 30f;
        foreach (FieldInfo field in typeof(SoundManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(Sound))
            {
                field.SetValue(soundManager, MakeSound(field.Name));
            }
            else if (field.FieldType == typeof(Sound[]))
            {
                field.SetValue(soundManager, new[] { MakeSound(field.Name + "1"), MakeSound(field.Name + "2") });
            }
        }
    }

    private static Sound MakeSound(string name)
    {
        bool isMusic = name == "Music";
        bool isAmbience = name.StartsWith("Ambience");
        DeAudioGroupId group = isMusic ? DeAudioGroupId.Music : isAmbience ? DeAudioGroupId.Ambient : DeAudioGroupId.FX;
        Sound sound = new Sound { Clip = new DeAudioClipData(group, isMusic || isAmbience) };
        sound.Clip.clip = new AudioClip(name, isMusic || isAmbience ? 60f : 1f);
        return sound;
    }

    #endregion

    #region Level select scene

    private static void BuildLevelSelectScene()
    {
        Begin();
        MainCamera(true);
        EventSystemRoot();

        GameObject page = Root("LevelSelectPage");
        LevelSelectPage levelSelectPage = page.AddComponent<LevelSelectPage>();
        page.AddComponent<NavigationController>();

        GameObject canvas = Root("Canvas", true);
        levelSelectPage.Title = Ui<Text>(canvas, "Title");
        levelSelectPage.LevelsPanel = Ui<CanvasGroup>(canvas, "LevelsPanel").gameObject;
        levelSelectPage.PreviousButton = UiButton(canvas, "PreviousButton", levelSelectPage.PreviousButtonClickHandler);
        levelSelectPage.NextButton = UiButton(canvas, "NextButton", levelSelectPage.NextButtonClickHandler);
        levelSelectPage.AchievementsButton = UiButton(canvas, "AchievementsButton", levelSelectPage.AchievementsButtonClickHandler);
        UiButton(canvas, "SettingsButton", levelSelectPage.SettingsButtonClickHandler);
        levelSelectPage.FullProductPageButton = UiButton(canvas, "FullProductPageButton", levelSelectPage.OnFullProductPageButtonClicked);
        // The button's slideshow of pictures from the full game.
        FullProductButtonController fullProductButton = levelSelectPage.FullProductPageButton.AddComponent<FullProductButtonController>();
        fullProductButton.SlideshowImage = Ui<Image>(levelSelectPage.FullProductPageButton, "SlideshowImage");
        fullProductButton.Sprites = new[] { new Sprite("FullProductSlide1"), new Sprite("FullProductSlide2"), new Sprite("FullProductSlide3") };
        levelSelectPage.ObjectivesCounterPanel = Ui<CanvasGroup>(canvas, "ObjectivesCounterPanel").gameObject;
        levelSelectPage.ObjectivesCounterText = Ui<Text>(levelSelectPage.ObjectivesCounterPanel, "ObjectivesCounterText");
        levelSelectPage.LoadingOverImage = Ui<Image>(canvas, "LoadingOverImage");

        levelSelectPage.OverCanvas = OverCanvas(out SettingsPanel settingsPanel, out _);
        levelSelectPage.SettingsPanel = settingsPanel.gameObject;

        levelSelectPage.InputManagerPrefab = InputManagerPrefab();
        GameObject levelControl = Prefab("LevelControlPrefab", true);
        LevelButtonController levelButton = levelControl.AddComponent<LevelButtonController>();
        levelControl.AddComponent<Button>();
        levelControl.AddComponent<CanvasGroup>();
        levelControl.AddComponent<Animator>();
        levelControl.AddComponent<LevelButtonClick>();
        levelButton.NumberText = Ui<Text>(levelControl, "NumberText");
        levelButton.Image = Ui<Image>(levelControl, "Image").gameObject;
        levelButton.ObjectivesPanel = Ui<RectTransform>(levelControl, "ObjectivesPanel");
        levelButton.ObjectiveFulfilIndicatorPrefab = IndicatorPrefab();
        levelSelectPage.LevelControlPrefab = levelControl;

        WakeLast(page);
        End();
    }

    #endregion

    #region Game scene

    private static void BuildGameScene()
    {
        Begin();
        MainCamera(true);
        EventSystemRoot();

        GameObject gameZone = Root("GameZone");
        GameObject background = Root("Background");
        SpriteRenderer backgroundRenderer = background.AddComponent<SpriteRenderer>();
        backgroundRenderer.sprite = new Sprite("Background");
        // The day and night cycle darkens the background through its material.
        backgroundRenderer.sharedMaterial = new Material(Shader.Find("Custom/DayNight")) { name = "DayNight" };
        background.AddComponent<DayNightEffect>().DayNightMaterial = backgroundRenderer.sharedMaterial;
        WeatherManager(Root("WeatherManager"));
        GameObject loadingBackground = Root("LoadingBackground");
        loadingBackground.AddComponent<SpriteRenderer>().sprite = new Sprite("LoadingBackground");

        GameObject pageObject = Root("GamePage");
        GamePage gamePage = pageObject.AddComponent<GamePage>();
        GameManager gameManager = pageObject.AddComponent<GameManager>();
        GameView gameView = pageObject.AddComponent<GameView>();
        pageObject.AddComponent<ShadowController>();
        pageObject.AddComponent<NavigationController>();

        // The kept GlobalControllers object from the loading scene.
        GameObject globalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
        gameManager.GlobalControllers = globalControllers;
        gameView.GlobalControllers = globalControllers;

        gameView.GameZone = gameZone;
        gameView.Background = background;
        gameView.WaterLayer = Child(gameZone, "WaterLayer");
        gameView.LevelLayer = Child(gameZone, "LevelLayer");
        gameView.PoolLayer = Child(gameZone, "PoolLayer");
        gameView.SelectableTilesLayer = Child(gameZone, "SelectableTilesLayer");
        // Checkpoint copies wait there, asleep, until a restore clones them back into the pool.
        gameView.CheckPointLayer = Child(gameZone, "CheckPointLayer");
        gameView.CheckPointLayer.SetActive(false);
        gameView.SelectedSprite = new Sprite("Selected");
        gameView.BagIsFullSprite = new Sprite("BagIsFull");
        gameView.SpriteOverallPrefab = Prefab("SpriteOverallPrefab", false);
        gameView.SpriteOverallPrefab.AddComponent<SpriteRenderer>();
        gameView.SelectableTilePrefab = Prefab("SelectableTilePrefab", false);
        gameView.SelectableTilePrefab.AddComponent<SpriteRenderer>().sprite = new Sprite("SelectableTile");
        gameView.SelectableTilePrefab.AddComponent<BoxCollider>();
        gameView.SelectableTilePrefab.AddComponent<SelectableTileController>();

        gamePage.LoadingBackground = loadingBackground;
        gamePage.InputManagerPrefab = InputManagerPrefab();
        gamePage.JoystickHelpImage = new Sprite("JoystickHelpImage");
        gamePage.KeyboardHelpImage = new Sprite("KeyboardHelpImage");

        GameObject canvas = Root("Canvas", true);
        gamePage.LevelNumberPanel = Ui<CanvasGroup>(canvas, "LevelNumberPanel").gameObject;
        gamePage.LevelNumberText = Ui<Text>(gamePage.LevelNumberPanel, "LevelNumberText");
        gamePage.NbMovesPanel = Ui<CanvasGroup>(canvas, "NbMovesPanel").gameObject;
        gamePage.NbMovesText = Ui<Text>(gamePage.NbMovesPanel, "NbMovesText");
        gamePage.MainPanel = MainPanel(canvas, gamePage);
        gamePage.RestartButton = gamePage.MainPanel.GetComponent<MainPanel>().ButtonsPanel.transform.GetChild(0).gameObject;
        gamePage.BagPanel = BagPanel(canvas);
        gamePage.BagPanelHelpImage = Ui<Image>(canvas, "BagPanelHelpImage");
        gamePage.BagPanelHelpImage.gameObject.SetActive(false);
        gamePage.EffectiveMolusOnHeroPanel = EffectiveMolusPanel(canvas);
        gamePage.ObjectivesButtonPanel = ObjectivesButtonPanel(canvas, gamePage);
        gamePage.ObjectivesPanel = ObjectivesPanel(canvas, gamePage);
        gamePage.MolusTutorialTargetArrow = Ui<RectTransform>(canvas, "MolusTutorialTargetArrow").gameObject;
        Ui<Image>(gamePage.MolusTutorialTargetArrow, "Image").sprite = new Sprite("MolusTutorialArrow");
        gamePage.MolusTutorialTargetArrow.SetActive(false);

        gamePage.OverCanvas = OverCanvas(out SettingsPanel settingsPanel, out AboutPanel aboutPanel);
        gamePage.SettingsPanel = settingsPanel.gameObject;
        gamePage.AboutPanel = aboutPanel.gameObject;
        gamePage.RatingPanel = RatingPanel(gamePage.OverCanvas, gamePage);

        WakeLast(pageObject);
        End();
    }

    /// <summary>
    /// The weather of river and sea levels: its wind and sand particle systems, emission off until a
    /// roll turns it on.
    /// </summary>
    private static void WeatherManager(GameObject weather)
    {
        WeatherManager weatherManager = weather.AddComponent<WeatherManager>();
        weatherManager.WindParticleSystem = Child(weather, "WindParticleSystem").AddComponent<ParticleSystem>();
        weatherManager.SandParticleSystem = Child(weather, "SandParticleSystem").AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// The folding menu: its toggle button, the bar of buttons (restart first) and the background
    /// that closes it.
    /// </summary>
    private static GameObject MainPanel(GameObject canvas, GamePage gamePage)
    {
        MainPanel mainPanel = Ui<MainPanel>(canvas, "MainPanel");
        mainPanel.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        mainPanel.BackgroundButton = UiButton(mainPanel.gameObject, "MainPanelBackgroundButton", gamePage.MainPanelButtonHandler);
        mainPanel.BackgroundButton.SetActive(false);
        mainPanel.ButtonTransform = UiButton(mainPanel.gameObject, "MainPanelButton", gamePage.MainPanelButtonHandler).GetComponent<RectTransform>();
        mainPanel.ButtonsPanel = Ui<CanvasGroup>(mainPanel.gameObject, "ButtonsPanel").gameObject;
        mainPanel.ButtonsPanel.GetComponent<CanvasGroup>().alpha = 0f;
        UiButton(mainPanel.ButtonsPanel, "RestartButton", gamePage.RestartButtonHandler);
        UiButton(mainPanel.ButtonsPanel, "LevelSelectButton", gamePage.LevelSelectButtonHandler);
        UiButton(mainPanel.ButtonsPanel, "SettingsButton", gamePage.SettingsButtonClickHandler);
        // The menu starts folded, its buttons off until it opens.
        foreach (Button button in mainPanel.ButtonsPanel.GetComponentsInChildren<Button>(true))
        {
            button.interactable = false;
        }
        return mainPanel.gameObject;
    }

    /// <summary>
    /// The bag: its slots panel and the slot prefab (background, molus image and badge).
    /// </summary>
    private static GameObject BagPanel(GameObject canvas)
    {
        BagPanelController bagPanel = Ui<BagPanelController>(canvas, "BagPanel");
        bagPanel.gameObject.AddComponent<CanvasGroup>();
        bagPanel.ButtonsPanel = Ui<RectTransform>(bagPanel.gameObject, "ButtonsPanel");

        GameObject molusButton = Prefab("MolusButtonPrefab", true);
        BagItemController bagItem = molusButton.AddComponent<BagItemController>();
        // A slot is clickable only once an item fills it.
        molusButton.AddComponent<Button>().interactable = false;
        bagItem.BackgroundImageTransform = Ui<Image>(molusButton, "BackgroundImage").transform;
        bagItem.MolusImage = Ui<Image>(molusButton, "MolusImage");
        bagItem.BadgePanel = Ui<CanvasGroup>(molusButton, "BadgePanel").gameObject;
        bagItem.BadgeText = Ui<Text>(bagItem.BadgePanel, "BadgeText");
        bagPanel.MolusButtonPrefab = molusButton;
        return bagPanel.gameObject;
    }

    private static GameObject EffectiveMolusPanel(GameObject canvas)
    {
        EffectiveMolusPanelController panel = Ui<EffectiveMolusPanelController>(canvas, "EffectiveMolusOnHeroPanel");
        panel.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        panel.BackgroundImageTransform = Ui<Image>(panel.gameObject, "BackgroundImage").transform;
        panel.EffectiveMolusOnHeroImage = Ui<Image>(panel.gameObject, "EffectiveMolusOnHeroImage");
        panel.BadgePanel = Ui<CanvasGroup>(panel.gameObject, "BadgePanel").gameObject;
        panel.BadgePanel.GetComponent<CanvasGroup>().alpha = 0f;
        panel.BadgeText = Ui<Text>(panel.BadgePanel, "BadgeText");
        return panel.gameObject;
    }

    /// <summary>
    /// The goals button, holding a completion indicator per goal once the page fills it.
    /// </summary>
    private static GameObject ObjectivesButtonPanel(GameObject canvas, GamePage gamePage)
    {
        GameObject panel = UiButton(canvas, "ObjectivesButtonPanel", gamePage.ObjectivesButtonHandler);
        panel.AddComponent<CanvasGroup>().alpha = 0f;
        GoalsButtonController goalsButton = panel.AddComponent<GoalsButtonController>();
        goalsButton.GoalsCompletionPanel = Ui<RectTransform>(panel, "GoalsCompletionPanel");
        goalsButton.IndicatorPrefab = IndicatorPrefab();
        return panel;
    }

    /// <summary>
    /// The goals overlay: a row per goal other than swimming out, with five aim slots each.
    /// </summary>
    private static GameObject ObjectivesPanel(GameObject canvas, GamePage gamePage)
    {
        ObjectivesPanel panel = Ui<ObjectivesPanel>(canvas, "ObjectivesPanel");
        panel.gameObject.AddComponent<CanvasGroup>();
        panel.BackgroundButton = UiButton(panel.gameObject, "ObjectivesBackgroundButton", gamePage.ObjectivesButtonHandler);
        panel.LevelNumberText = Ui<Text>(panel.gameObject, "LevelNumberText");
        panel.SwimOutCompletionImage = Ui<Image>(panel.gameObject, "SwimOutCompletionImage");
        panel.SwimOutCompletedSprite = new Sprite("SwimOutCompleted");
        panel.GoalsPanel = Ui<RectTransform>(panel.gameObject, "GoalsPanel");
        for (int goalIndex = 1; goalIndex <= 4; goalIndex++)
        {
            GoalController goal = Ui<GoalController>(panel.GoalsPanel.gameObject, "Goal" + goalIndex);
            // The completion image and the aim badges show once a goal fills the row.
            goal.GoalCompletionImage = Ui<Image>(goal.gameObject, "GoalCompletionImage");
            goal.GoalCompletionImage.gameObject.SetActive(false);
            goal.CompletedSprite = new Sprite("GoalCompleted");
            goal.UnknownSprite = new Sprite("GoalUnknown");
            goal.WillFailSprite = new Sprite("GoalWillFail");
            goal.WillSucceedSprite = new Sprite("GoalWillSucceed");
            goal.AimsPanel = Ui<RectTransform>(goal.gameObject, "AimsPanel");
            for (int aimIndex = 0; aimIndex < 5; aimIndex++)
            {
                AimController aim = Ui<AimController>(goal.AimsPanel.gameObject, "Aim" + aimIndex);
                aim.AimImage = Ui<Image>(aim.gameObject, "AimImage");
                aim.OccurenceBadge = Ui<RectTransform>(aim.gameObject, "OccurenceBadge").gameObject;
                aim.OccurenceNumber = Ui<Text>(aim.OccurenceBadge, "OccurenceNumber");
                aim.OccurenceBadge.SetActive(false);
            }
        }
        panel.gameObject.SetActive(false);
        return panel.gameObject;
    }

    private static GameObject RatingPanel(GameObject overCanvas, GamePage gamePage)
    {
        RatingPanel ratingPanel = Ui<RatingPanel>(overCanvas, "RatingPanel");
        ratingPanel.gameObject.AddComponent<CanvasGroup>();
        ratingPanel.BackgroundButton = UiButton(ratingPanel.gameObject, "RatingBackgroundButton", ratingPanel.Hide);
        UiButton(ratingPanel.gameObject, "RateYesButton", gamePage.OnRateYesButtonClick);
        UiButton(ratingPanel.gameObject, "RateNoButton", ratingPanel.Hide);
        ratingPanel.gameObject.SetActive(false);
        return ratingPanel.gameObject;
    }

    #endregion

    #region Cutscenes

    /// <summary>
    /// A cutscene plays for a while, then goes on to the next level; the next chapter one shows
    /// the number of the chapter to come.
    /// </summary>
    private static void BuildCutscene(bool isNextChapter)
    {
        Begin();
        MainCamera(false);
        if (isNextChapter)
        {
            GameObject canvas = Root("Canvas", true);
            NextChapterNumberDisplay display = canvas.AddComponent<NextChapterNumberDisplay>();
            display.NextChapterText = Ui<Text>(canvas, "NextChapterText");
        }
        Root("Cutscene").AddComponent<CutsceneEnd>().Duration = CutsceneDuration;
        End();
    }

    #endregion

    #region Shared objects

    /// <summary>
    /// The camera tagged MainCamera; the page scenes give it the vignette and the blur (off until
    /// a panel asks for it).
    /// </summary>
    private static void MainCamera(bool withEffects)
    {
        GameObject camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        if (withEffects)
        {
            camera.AddComponent<Vignette>();
            camera.AddComponent<BlurOptimized>().enabled = false;
        }
    }

    private static void EventSystemRoot()
    {
        Root("EventSystem").AddComponent<EventSystem>();
    }

    /// <summary>
    /// The inactive canvas of the overlay panels, which they switch on when shown: the settings
    /// panel and the about panel it opens.
    /// </summary>
    private static GameObject OverCanvas(out SettingsPanel settingsPanel, out AboutPanel aboutPanel)
    {
        GameObject overCanvas = new GameObject("OverCanvas");
        overCanvas.SetActive(false);
        overCanvas.AddComponent<RectTransform>();

        aboutPanel = Ui<AboutPanel>(overCanvas, "AboutPanel");
        aboutPanel.gameObject.AddComponent<CanvasGroup>();
        aboutPanel.BackgroundButton = UiButton(aboutPanel.gameObject, "AboutBackgroundButton", aboutPanel.Hide);
        aboutPanel.VersionText = Ui<Text>(aboutPanel.gameObject, "VersionText");
        aboutPanel.PublisherLogo = Ui<Image>(aboutPanel.gameObject, "PublisherLogo").gameObject;
        aboutPanel.ThanksText = Ui<Text>(aboutPanel.gameObject, "ThanksText").gameObject;
        aboutPanel.ThanksText.GetComponent<Text>().text = "Thanks for playing!";
        aboutPanel.gameObject.SetActive(false);

        SettingsPanel panel = Ui<SettingsPanel>(overCanvas, "SettingsPanel");
        settingsPanel = panel;
        panel.gameObject.AddComponent<CanvasGroup>();
        panel.BackgroundButton = UiButton(panel.gameObject, "SettingsBackgroundButton", panel.Hide);
        panel.SoundsButton = UiToggle(panel.gameObject, "SoundsButton", panel.OnSoundsClicked);
        panel.MusicButton = UiToggle(panel.gameObject, "MusicButton", panel.OnMusicClicked);
        panel.FullscreenButton = UiToggle(panel.gameObject, "FullscreenButton", panel.OnFullscreenClicked);
        panel.AboutButton = UiButton(panel.gameObject, "AboutButton", panel.OnAboutClicked);
        panel.AboutButton.AddComponent<LayoutElement>();
        panel.QuitButton = UiButton(panel.gameObject, "QuitButton", panel.OnQuitClicked);
        panel.AboutPanel = aboutPanel.gameObject;
        panel.SoundsOnImage = new Sprite("SoundsOn");
        panel.SoundsOffImage = new Sprite("SoundsOff");
        panel.MusicOnImage = new Sprite("MusicOn");
        panel.MusicOffImage = new Sprite("MusicOff");
        panel.FullscreenOnImage = new Sprite("FullscreenOn");
        panel.FullscreenOffImage = new Sprite("FullscreenOff");
        panel.gameObject.SetActive(false);
        return overCanvas;
    }

    /// <summary>
    /// A goal completion indicator: its image shows one of four sprites.
    /// </summary>
    private static GameObject IndicatorPrefab()
    {
        GameObject indicator = Prefab("ObjectiveFulfilIndicatorPrefab", true);
        indicator.AddComponent<Image>();
        indicator.AddComponent<LayoutElement>();
        ObjectiveFulfilIndicatorController controller = indicator.AddComponent<ObjectiveFulfilIndicatorController>();
        controller.CompletedSprite = new Sprite("ObjectiveCompleted");
        controller.UnknownSprite = new Sprite("ObjectiveUnknown");
        controller.WillFailSprite = new Sprite("ObjectiveWillFail");
        controller.WillSucceedSprite = new Sprite("ObjectiveWillSucceed");
        return indicator;
    }

    private static GameObject InputManagerPrefab()
    {
        GameObject inputManager = Prefab("InputManagerPrefab", false);
        inputManager.AddComponent<InputManager>();
        return inputManager;
    }

    #endregion

    #region Building helpers

    private static void Begin()
    {
        _roots.Clear();
        _prefabs = new GameObject("Scene Prefabs");
        _prefabs.SetActive(false);
    }

    /// <summary>
    /// Wakes the roots in the order they were made (a loaded scene wakes all its objects at once).
    /// </summary>
    private static void End()
    {
        foreach (GameObject root in _roots)
        {
            root.SetActive(true);
        }
        _roots.Clear();
    }

    /// <summary>
    /// The page wakes after the objects it reads.
    /// </summary>
    private static void WakeLast(GameObject root)
    {
        _roots.Remove(root);
        _roots.Add(root);
    }

    /// <summary>
    /// A root object, asleep until End.
    /// </summary>
    private static GameObject Root(string name, bool isUi = false)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        if (isUi)
        {
            root.AddComponent<RectTransform>();
        }
        _roots.Add(root);
        return root;
    }

    /// <summary>
    /// A prefab: active itself, under the inactive holder.
    /// </summary>
    private static GameObject Prefab(string name, bool isUi)
    {
        GameObject prefab = Child(_prefabs, name);
        if (isUi)
        {
            prefab.AddComponent<RectTransform>();
        }
        return prefab;
    }

    /// <summary>
    /// A child object, parented before any component goes on it so that it wakes with its root.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// A UI child (RectTransform) carrying the component asked for.
    /// </summary>
    private static T Ui<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = Child(parent, name);
        RectTransform rectTransform = child.AddComponent<RectTransform>();
        return typeof(T) == typeof(RectTransform) ? (T)(Component)rectTransform : child.AddComponent<T>();
    }

    /// <summary>
    /// A UI button with its image, whose onClick calls the handler the inspector names.
    /// </summary>
    private static GameObject UiButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Image image = Ui<Image>(parent, name);
        image.sprite = new Sprite(name);
        image.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        return image.gameObject;
    }

    /// <summary>
    /// A settings toggle (image, layout size) whose value change calls the handler.
    /// </summary>
    private static GameObject UiToggle(GameObject parent, string name, Action onValueChanged)
    {
        Image image = Ui<Image>(parent, name);
        image.gameObject.AddComponent<LayoutElement>();
        image.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(isOn => onValueChanged());
        return image.gameObject;
    }

    #endregion
}
