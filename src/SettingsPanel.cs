/*
 * Runs the settings menu, with toggles for sounds, music and fullscreen plus about and quit
 * buttons. Showing the panel copies the saved preferences into the toggles and refreshes their
 * sprites. Each click plays a sound, swaps the sprite, applies the change through the settings
 * manager and plays a punch animation. Disabling the panel writes the toggle states back to the
 * user preferences and saves them. The sound and settings managers are found by tag on first use
 * and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SettingsPanel : OverBasePanel
{
    #region Exposed components
    [Header("Elements")]
    public GameObject SoundsButton;
    public GameObject MusicButton;
    public GameObject FullscreenButton;
    public GameObject AboutButton;
    public GameObject AboutPanel;
    public GameObject QuitButton;
    public Sprite SoundsOnImage;
    public Sprite SoundsOffImage;
    public Sprite MusicOnImage;
    public Sprite MusicOffImage;
    public Sprite FullscreenOnImage;
    public Sprite FullscreenOffImage;
    [SerializeField]
    private GameObject _confirmQuitPanel;
    #endregion

    #region Private vars
    private SettingsManager _settingsManager;
    private SoundManager _soundManager;
    private Toggle _soundsToggle;
    private Toggle _musicToggle;
    private Toggle _fullscreenToggle;
    
    // Holds a reference to the user input system.
    private Player _player;
    #endregion

    private void Awake()
    {
        _soundsToggle = SoundsButton.GetComponent<Toggle>();
        _musicToggle = MusicButton.GetComponent<Toggle>();
        _fullscreenToggle = FullscreenButton.GetComponent<Toggle>();

        // The fullscreen button is hidden on mobile and tvOS, but the quit button only on mobile,
        // so tvOS keeps quit.
        if (Application.isMobilePlatform || Application.platform == RuntimePlatform.tvOS)
        {
            FullscreenButton.SetActive(false);
        }

        if (Application.isMobilePlatform)
        {
            QuitButton.SetActive(false);
        }

        _player = ReInput.players.GetPlayer(0);
        
        if (_confirmQuitPanel != null)
        {
            _confirmQuitPanel.SetActive(false);  
        }
    }

    /// <summary>
    /// Looks for the tagged controller while the cache is null and keeps the first component found.
    /// It returns null if there is no tagged object.
    /// </summary>
    private SettingsManager GetSettingsManager()
    {
        if (_settingsManager == null)
        {
            GameObject gameController = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
            if (gameController != null)
            {
                _settingsManager = gameController.SafeGetComponent<SettingsManager>();
            }
        }
  
        return _settingsManager;
    }

    private SoundManager GetSoundManager()
    {
        if (_soundManager == null)
        {
            GameObject gameController = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
            if (gameController != null)
            {
                _soundManager = gameController.SafeGetComponent<SoundManager>();
            }
        }
  
        return _soundManager;
    }

	private void OnEnable()
    {
        UpdateImages();
	}

    /// <summary>
    /// Clears the selection before saving so that no button in this hidden panel stays selected.
    /// </summary>
    private void OnDisable()
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        SaveUserPreferences();
    }

    private void SaveUserPreferences()
    {
        // Volumes are stored as 1 or 0. The sounds toggle sets both the ambience and the sounds
        // volume.
        UserDataManager.UserPreferences.MusicVolume = _musicToggle.isOn ? 1 : 0;
        UserDataManager.UserPreferences.AmbienceVolume = _soundsToggle.isOn ? 1 : 0;
        UserDataManager.UserPreferences.SoundsVolume = _soundsToggle.isOn ? 1 : 0;
        UserDataManager.UserPreferences.IsFullscreen = _fullscreenToggle.isOn;
        UserDataManager.SaveUserPreferences();
    }

    private void Update()
    {
        // The Menu button is checked on press and Escape on release. Both close the about panel
        // along with this one.
        if (_player.GetButtonDown("Menu") || Input.GetKeyUp(KeyCode.Escape))
        {
            AboutPanel.GetComponent<AboutPanel>().Hide();
            Hide();
        }
    }

    private void SetUIData()
    {
        if (UserDataManager.UserPreferences != null)
        {
            // Reads a volume above 0.5 as on, so a stored 0.3 turns the toggle off and 1 turns it
            // on. Ambience is not read.
            _musicToggle.isOn = UserDataManager.UserPreferences.MusicVolume > 0.5f;
            _soundsToggle.isOn = UserDataManager.UserPreferences.SoundsVolume > 0.5f;
            _fullscreenToggle.isOn = UserDataManager.UserPreferences.IsFullscreen;

            // The sprites are refreshed here because the toggle values have just changed.
            UpdateImages();
        }
    }

    private void ScaleBackToPreferedSize(GameObject button)
    {
        RectTransform rectTransform = button.gameObject.GetComponent<RectTransform>();
        LayoutElement le = button.GetComponent<LayoutElement>();
        // Tweens the size back to the LayoutElement's preferred size over 0.2 s, after the punch
        // animation.
        rectTransform.DOSizeDelta(new Vector2(le.preferredWidth, le.preferredHeight), 0.2f);
    }

    #region Button press events

    public void OnSoundsClicked()
    {
        GetSoundManager().PlayButtonClickedSound();
        UpdateSoundsImage();
        OnAudioSettingsChanged();
        // Completing any running tween first keeps repeated clicks from stacking punch scales.
        SoundsButton.GetComponent<Image>().transform.DOKill(true);
        SoundsButton.GetComponent<Image>().transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.2f, 10, 1).OnComplete(() =>
        {
            ScaleBackToPreferedSize(SoundsButton);
        });
    }

    public void OnMusicClicked()
    {
        GetSoundManager().PlayButtonClickedSound();
        UpdateMusicImage();
        OnAudioSettingsChanged();
        MusicButton.GetComponent<Image>().transform.DOKill(true);
        MusicButton.GetComponent<Image>().transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.2f, 10, 1).OnComplete(() =>
        {
            ScaleBackToPreferedSize(MusicButton);
        });
    }

    public void OnFullscreenClicked()
    {
        GetSoundManager().PlayButtonClickedSound();
        UpdateFullscreenImage();
        FullscreenButton.GetComponent<Image>().transform.DOKill(true);
        FullscreenButton.GetComponent<Image>().transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.2f, 10, 1).OnComplete(() =>
        {
            ScaleBackToPreferedSize(FullscreenButton);
        });

        // The toggle chooses the mode: off switches to windowed, on switches to fullscreen.
        if (!_fullscreenToggle.isOn)
        {
            GetSettingsManager().SwitchToWindowedMode();
        }
        else
        {
            GetSettingsManager().SwitchToFullscreenMode();
        }
    }

    public void OnAboutClicked()
    {
        AboutButton.GetComponent<Image>().transform.DOKill(true);
        AboutButton.GetComponent<Image>().transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.2f, 10, 1).OnComplete(() =>
        {
            ScaleBackToPreferedSize(AboutButton);
        });
        
        // Without a CanvasGroup nothing fades and the about panel is never shown.
        CanvasGroup c = gameObject.SafeGetComponent<CanvasGroup>();
        if (c != null)
        {
            c.DOFade(0, 0.2f).OnComplete(() =>
            {
                // Setting this to false lets a later Show call pass its IsDisplayed guard.
                IsDisplayed = false;

                AboutPanel.GetComponent<AboutPanel>().Show(null);
            });
        }
    }

    public void OnQuitClicked()
    {
        // Preferences are saved before the exit call, not left to OnDisable.
        SaveUserPreferences();
        DebugHelper.Log("User pressed the quit button");
        StoreManager.Exit(true);
    }
    #endregion

    #region Private methods
    private void OnAudioSettingsChanged()
    {
        // The sounds toggle supplies both the second and the third value, as in
        // SaveUserPreferences.
        GetSettingsManager().UpdateAudioSettings(
            _musicToggle.isOn ? 1 : 0,
            _soundsToggle.isOn ? 1 : 0,
            _soundsToggle.isOn ? 1 : 0
        );
    }

    private void UpdateSoundsImage()
    {
        Image image = SoundsButton.GetComponent<Image>();
        // The assigned sprites only supply names. The sprite shown is loaded from the asset bundle
        // under that name.
        string imageName = _soundsToggle.isOn ? SoundsOnImage.name : SoundsOffImage.name; 
        image.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(imageName);
    }

    private void UpdateMusicImage()
    {
        Image image = MusicButton.GetComponent<Image>();
        string imageName = _musicToggle.isOn ? MusicOnImage.name : MusicOffImage.name; 
        image.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(imageName);
    }

    private void UpdateFullscreenImage()
    {
        // Skipped while the button is inactive in the hierarchy, such as on mobile or tvOS where
        // Awake hides it.
        if (FullscreenButton.activeInHierarchy)
        {
            Image image = FullscreenButton.GetComponent<Image>();
            string imageName = _fullscreenToggle.isOn ? 
                FullscreenOnImage.name : 
                FullscreenOffImage.name; 

            image.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(imageName);
        }
    }

    private void UpdateImages()
    {
        UpdateSoundsImage();
        UpdateMusicImage();
        UpdateFullscreenImage();
    }
    #endregion

    #region Base methods
    public override void Show(InputControllerEnum? lastInputController = null)
    {
        if (!IsDisplayed)
        {
            base.Show();

            SetUIData();

            // A null controller counts as non-touch, so only touch input leaves the sounds button
            // unselected.
            if (lastInputController == null || lastInputController != InputControllerEnum.Touch)
            {
                EventSystem.current.SetSelectedGameObject(SoundsButton);
            }
        }
    }
    #endregion

    /// <summary>
    /// Show is called without an argument here, so the sounds button gets selected.
    /// </summary>
    public void ShowOrHide()
    {
        if (IsDisplayed)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }
}
