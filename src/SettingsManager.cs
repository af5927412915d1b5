/*
 * Tracks frame rate and moves a quality level between 2 and 5 that switches visual effects on or
 * off, and also applies the saved audio volumes and screen mode. Update averages the frame rate
 * over one-second intervals. At the end of each interval, AdaptSettings counts down consecutive
 * low intervals and steps quality down once the countdown drops below zero. A coroutine started by
 * Init periodically steps quality up and, if the frame rate is still low a few seconds later,
 * records a failed check. The level, effect flags and check counters live in
 * UserDataManager.UserPreferences and are saved on change; the timing state is held in static
 * fields.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

public class SettingsManager : MonoBehaviourSingleton<SettingsManager>
{
    #region Fields

    [Header("Autosettings")]
    [Tooltip("Minimum Frame Rate")]
    public int MinimumFrameRate = 25;
    [Tooltip("Seconds With Low Frame Rate Before Adapting")]
    public int SecondsWithLowFrameRateBeforeAdapting = 5;
    [Tooltip("Seconds Before Starting To Check")]
    public float SecondsBeforeStartingToCheck = 3.0f;
    [ConditionalHide("TestMode", true)]
    public int TestModeIncreaseSpeed = 500;
    public bool TestMode;

    /// <summary>
    /// Cached by UpdateAudioSettings on first use.
    /// </summary>
    private static SoundManager _soundManager;
    /// <summary>
    /// Set from outside through SetGameView; until then UpdateQualitySettings only touches the
    /// camera vignette.
    /// </summary>
    private static GameView _gameView;

    /// <summary>
    /// Level 5 enables vignette and blur, water and environment effects; 4 drops vignette and blur;
    /// 3 keeps only environment effects; 2 disables all three.
    /// </summary>
    private const int MIN_QUALITY_LEVEL = 2;
    private const int MAX_QUALITY_LEVEL = 5;
    private static int _currentQualityLevel = MAX_QUALITY_LEVEL;

    private static float _currentFrameRate;
    /// <summary>
    /// Intervals per second; the interval length is its inverse, so 1 gives one-second intervals.
    /// </summary>
    private static float _updateRate = 1f;
    private static float _timeleft; // Left time for current interval  
    private static float _accum = 0f; // FPS accumulated over the interval
    private static int _frames = 0; // Frames drawn over the interval
    /// <summary>
    /// Low intervals left before a downgrade; reset on every good interval and on every real level
    /// change.
    /// </summary>
    private static int _secondsBeforeDecreasingQuality;

    private static ParticleSystem _testParticleSystem;

    #endregion

    #region Init

    /// <summary>
    /// The saved level is loaded and applied before audio and effect settings are pushed, and
    /// ResetAutoSettings sets the interval timer and downgrade countdown to their full values.
    /// </summary>
    public void Init()
    {
        _currentQualityLevel = UserDataManager.UserPreferences.AutosettingsLevel;
        StartCoroutine(TryToImproveQuality());
        Instance.SetSettingsQualityLevel(_currentQualityLevel);
        Instance.UpdateAudioSettings();
        Instance.UpdateQualitySettings();
        Instance.ResetAutoSettings();
        if (UserDataManager.UserPreferences.IsFullscreen)
        {
            SwitchToFullscreenMode();
        }
        else
        {
            SwitchToWindowedMode();
        }
    }

    public void SwitchToWindowedMode()
    {
        // Windowed mode uses 80% of the current resolution, floored: 1920x1080 gives 1536x864.
        int screenWidth = Mathf.FloorToInt(Screen.currentResolution.width * 0.8f);
        int screenHeight = Mathf.FloorToInt(Screen.currentResolution.height * 0.8f);
        Screen.SetResolution(screenWidth, screenHeight, false);
    }

    public void SwitchToFullscreenMode()
    {
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
    }

    /// <summary>
    /// Runs for the life of this component. It acts only while quality is below the maximum, fewer
    /// failed checks than the configured maximum are recorded, and the configured minutes have
    /// passed since the last failed check.
    /// </summary>
    private IEnumerator TryToImproveQuality()
    {
        while (true)
        {
            if (_currentQualityLevel < MAX_QUALITY_LEVEL && UserDataManager.UserPreferences.AutosettingsNbChecks < ScriptableObjectsManager.Settings.AutosettingsMaxNbCheckes)
            {
                double nbMinutesSinceReferenceDate = GameDataHelper.NbMinutesSinceReferenceDay;
                if (UserDataManager.UserPreferences.LastAutosettingsCheckMinute + ScriptableObjectsManager.Settings.NbOfMinutesBeforeTryingToIncreaseSettingsQualityLevel <= nbMinutesSinceReferenceDate)
                {
                    //quality level is increased:
                    ChangeQuality(false);
                    DebugHelper.Log("Trying to increase settings level to level " + _currentQualityLevel);
                    yield return new WaitForSeconds(SecondsWithLowFrameRateBeforeAdapting);
                    // Judged on the latest one-second average. A low rate records the check minute
                    // and a failure, which delays and eventually stops further attempts. A good
                    // rate clears the failure count and leaves the timestamp alone, so the next
                    // pass may try another step up.
                    if (_currentFrameRate < MinimumFrameRate)
                    {
                        DebugHelper.Log("Current Framerate (" + _currentFrameRate + ") is less than minimum (" + MinimumFrameRate + ") => stop trying to improve");
                        UserDataManager.UserPreferences.LastAutosettingsCheckMinute = nbMinutesSinceReferenceDate;
                        UserDataManager.UserPreferences.AutosettingsNbChecks++;
                    }
                    else
                    {
                        UserDataManager.UserPreferences.AutosettingsNbChecks = 0;
                    }
                    UserDataManager.SaveUserPreferences();
                }
            }
            // The configured minutes are converted to seconds, so 10 minutes waits 600 s between
            // passes.
            yield return new WaitForSeconds(ScriptableObjectsManager.Settings.NbOfMinutesBeforeTryingToIncreaseSettingsQualityLevel * 60);
        }
    }

    public void SetGameView(GameView gameView)
    {
        _gameView = gameView;
    }

    #endregion

    #region Update

    void Update()
    {
        // Each frame adds its instantaneous rate scaled by Time.timeScale, and the interval's sum
        // is later divided by the frame count. For example, 60 frames of 1/60 s at scale 1 add
        // 3600, which gives 60 fps.
        _timeleft -= Time.deltaTime;
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        // Interval ended - start new interval
        if (_timeleft <= 0.0)
        {
            Instance.StartNewInterval();
        }
    }

    private void StartNewInterval()
    {
        // The accumulators are cleared before AdaptSettings runs, so the next interval starts from
        // zero.
        _currentFrameRate = _accum / _frames;
        Instance.ResetTimeLeft();
        _accum = 0f;
        _frames = 0;

        Instance.AdaptSettings();
    }

    private void ResetTimeLeft()
    {
        _timeleft = 1.0f / _updateRate;
    }

    #endregion

    #region Autosettings

    private void ResetAutoSettings()
    {
        Instance.ResetTimeLeft();
        Instance.ResetQualityDowngradeTimer();
    }

    private void ResetQualityDowngradeTimer()
    {
        _secondsBeforeDecreasingQuality = SecondsWithLowFrameRateBeforeAdapting;
    }

    /// <summary>
    /// Called once per interval. A low interval decrements the countdown, so from 5 it goes 4, 3,
    /// 2, 1, 0 and reaches -1 on the sixth low interval, which steps quality down. At level 2
    /// nothing changes, so the countdown keeps falling and every further low interval retries. Any
    /// good interval resets the countdown.
    /// </summary>
    private void AdaptSettings()
    {
        if (_currentFrameRate < MinimumFrameRate)
        {
            _secondsBeforeDecreasingQuality--;
            if (_secondsBeforeDecreasingQuality < 0)
            {
                //quality level is decreased:
                Instance.ChangeQuality(true);
            }
            return;
        }
        Instance.ResetQualityDowngradeTimer();
    }

    /// <summary>
    /// Moves one level in the given direction, clamped to 2..5. Only a real change applies effects
    /// and resets the countdown; the failed-check count is left to the upgrade attempts.
    /// </summary>
    public void ChangeQuality(bool isDecreasing)
    {
        var formerQualityLevel = _currentQualityLevel;
        if (isDecreasing && _currentQualityLevel > MIN_QUALITY_LEVEL)
        {
            _currentQualityLevel--;
        }
        else if (!isDecreasing && _currentQualityLevel < MAX_QUALITY_LEVEL)
        {
            _currentQualityLevel++;
        }
        if (formerQualityLevel != _currentQualityLevel)
        {
            Instance.SetSettingsQualityLevel(_currentQualityLevel);
            Instance.ResetQualityDowngradeTimer();
            UserDataManager.SaveUserPreferences();
        }
    }

    private void SetSettingsQualityLevel(int level)
    {
        // Out-of-range input, such as a bad saved value, falls back to the maximum level and also
        // overwrites the current level.
        if (level > MAX_QUALITY_LEVEL || level < MIN_QUALITY_LEVEL)
        {
            DebugHelper.LogError("Wrong settings quality level, resetting it to " + MAX_QUALITY_LEVEL);
            level = _currentQualityLevel = MAX_QUALITY_LEVEL;
        }

        DebugHelper.Log("Settings quality level : " + level);

        // Each effect tier requires the level to be at or above its threshold, which is 5, 4 and 3
        // respectively.
        UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled = level >= MAX_QUALITY_LEVEL;
        UserDataManager.UserPreferences.AreWaterEffectsEnabled = level >= MAX_QUALITY_LEVEL - 1;
        UserDataManager.UserPreferences.AreEnvironementEffectsEnabled = level >= MAX_QUALITY_LEVEL - 2;

        Instance.UpdateQualitySettings();

        // Stores the current level rather than the argument; on the calls shown the two are equal.
        UserDataManager.UserPreferences.AutosettingsLevel = _currentQualityLevel;
        UserDataManager.SaveUserPreferences();
    }

    #endregion
    #region Accessors

    public int CurrentQualityLevel
    {
        get { return _currentQualityLevel; }
    }

    #endregion

    #region Settings

    public void UpdateQualitySettings()
    {
        Instance.UpdateQualitySettings(UserDataManager.UserPreferences.AreVignetteAndBlurEffectsEnabled,
                                                                               UserDataManager.UserPreferences.AreWaterEffectsEnabled,
                                                                               UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
    }

    public void UpdateQualitySettings(bool areVignetteAndBlurEffectsEnabled, bool areWaterEffectsEnabled, bool areEnvironementEffectsEnabled)
    {
        // The vignette is looked up on the main camera on each call; if the camera has none, only
        // this part is skipped.
        Vignette vignette = Camera.main.gameObject.SafeGetComponent<Vignette>(false);
        if (vignette != null)
        {
            vignette.enabled = areVignetteAndBlurEffectsEnabled;
            // On large screens the intensity is replaced by a configured value each time effects
            // are applied.
            if (GameDataHelper.IsLargeScreen)
            {
                vignette.Intensity = ScriptableObjectsManager.Settings.LargeScreenVignetteIntensity;
            }
        }
        if (_gameView != null)
        {
            _gameView.SetCurrentPoolWaterEffectsEnablement(areWaterEffectsEnabled);
            _gameView.SetEnvironementEffectsEnablement(areEnvironementEffectsEnabled);
        }
    }

    #endregion

    #region Audio

    public void UpdateAudioSettings()
    {
        Instance.UpdateAudioSettings(UserDataManager.UserPreferences.MusicVolume, UserDataManager.UserPreferences.AmbienceVolume, UserDataManager.UserPreferences.SoundsVolume);
    }

    public void UpdateAudioSettings(float musicVolume, float ambienceVolume, float soundsVolume)
    {
        // The SoundManager is fetched from this same GameObject once, then reused through the
        // static cache.
        if (_soundManager == null)
        {
            _soundManager = gameObject.SafeGetComponent<SoundManager>(true);
        }
        _soundManager.SetMusicVolume(musicVolume);
        _soundManager.SetAmbienceVolume(ambienceVolume);
        _soundManager.SetSoundVolume(soundsVolume);
    }

    #endregion
}
