/*
 * Holds the game's tunable constants in one ScriptableObject asset, which the rest of the code
 * reads through ScriptableObjectsManager.Settings. The field initialisers are only defaults;
 * values serialized in the asset replace them. Range attributes turn fields into bounded Inspector
 * sliders but do not clamp values set from code. The groups cover gameplay sizes, visuals, tween
 * timings, application and input thresholds, and, for each kind of saved data, a container, a
 * format and a filename or key.
 */
using UnityEngine;
using System;


[Serializable]
public class SettingsSO : ScriptableObject {
    /// <summary>
    /// The defaults put 3 slots in a level out of a maximum of 4.
    /// </summary>
    [Header ("Game")]
    public int NbInventorySlotsInLevelByDefault               = 3;
    public int MaxNbInventorySlots                            = 4;
    public Vector2 TileSize                                   = new Vector2 (180.0f, 180.0f);
    public int NbChapters                                     = 3;
    public int BallTutorialLevelNumber                        = 5;
    /// <summary>
    /// The three arrow positions share x and step y by 116.6 each: 0, -116.6, -233.2.
    /// </summary>
    public Vector2 TutorialArrowIfNPCOnTop                    = new Vector2 (-107.6f, 0.0f);
    public Vector2 TutorialArrowIfNPCInMiddle                 = new Vector2 (-107.6f, -116.6f);
    public Vector2 TutorialArrowIfNPCOnBottom                 = new Vector2 (-107.6f, -233.2f);
    [Range (2.0f, 20.0f)]
    public float BallTutorialRestartOnWrongTargetDelay        = 5.0f;

    [Header ("Visual")]
    public Vector2 BadgeOffsetFromTopRight                    = new Vector2 (-0.1f, -0.1f);
    public float BadgeScaling                                 = 1.0f;
    [Range (0.0f, 1.0f)]
    public float BagDisabledAlpha                             = 0.5f;
    public Color UnderwaterColorPool                          = Color.white;
    public Color UnderwaterColorRiver                         = Color.white;
    public Color UnderwaterColorSea                           = Color.white;
    public Color ShadowOnWaterColorPool                       = Color.white;
    public Color ShadowOnWaterColorRiver                      = Color.white;
    public Color ShadowOnWaterColorSea                        = Color.white;
    /// <summary>
    /// Channels are written as 0–255 values divided by 255; alpha 50/255 is about 0.2, a faint
    /// tint.
    /// </summary>
    public Color HighlightSelectableTileColor                 = new Color (253.0f / 255.0f, 57.0f / 255.0f, 46.0f / 255.0f, 50.0f / 255.0f);
    /// <summary>
    /// Stored as a single ratio value: 16/9 is about 1.778.
    /// </summary>
    public float MaximumScreenRatioBeforeScaling              = 16.0f / 9.0f;
    public Vector2 LargeScreenUIPanelsOffset                  = new Vector2 (40.0f, 0.0f);
    public float LargeScreenVignetteIntensity                 = 0.002f;
    public bool ShadowsHaveWindEffect;
    public bool AlwaysDisplayNbMoveInputs;

    /// <summary>
    /// Forward and split offsets accept only 0–1 in the Inspector, while the backward and per-count
    /// scale offsets also accept negatives. The scale defaults grow more negative as the count
    /// rises: -0.05, -0.1 and -0.2 for 2, 3 and 4.
    /// </summary>
    [Header ("Rearrange settings")]
    [Range (0.0f, 1.0f)]
    public float RearrangeOffsetForward                       = 0.6f;
    [Range (-1.0f, 1.0f)]
    public float RearrangeOffsetBackward                      = -0.2f;
    [Range (0.0f, 1.0f)]
    public float RearrangeOffsetSplitTile                     = 0.42f;
    [Range (-1.0f, 1.0f)]
    public float RearrangeOffsetScaleFor2                     = -0.05f;
    [Range (-1.0f, 1.0f)]
    public float RearrangeOffsetScaleFor3                     = -0.1f;
    [Range (-1.0f, 1.0f)]
    public float RearrangeOffsetScaleFor4                     = -0.2f;
    [Range (0.0f, 1.0f)]
    [Tooltip ("At which moment the sorting order will change compared to the total duration (ex : .3f mean .3f x MoveDuration)")]
    public float SortingOrderChangeTimingComparedToDuration   = 0.3f;

    [Header ("Animations settings")]
    [Range (0.0f, 2.0f)]
    public float SkipPlayerTurnDuration                       = 0.2f;
    [Range (1.0f, 6.0f)]
    public float ChangePoolCameraMovementDuration             = 4.0f;
    /// <summary>
    /// DOTween ease curves picked in the Inspector for camera moves and zooms.
    /// </summary>
    public DG.Tweening.Ease CameraMovementEasing              = DG.Tweening.Ease.OutCubic;
    public DG.Tweening.Ease CameraZoomEasing                  = DG.Tweening.Ease.OutCubic;
    [Range (0.0f, 0.5f)]
    public float GameZoneShakeForce                           = 0.15f;
    [Range (0.0f, 3.0f)]
    public float AnimationThrowMolusDuration                  = 1.0f;
    [Range (0.0f, 1.0f)]
    public float AnimationThrowMolusFadeDuration              = 0.2f;
    [Range (0.0f, 10.0f)]
    public float AnimationThrowMolusOnNothingDuration         = 3.0f;
    [Range (0.0f, 2.5f)]
    public float AnimationThrowOutOFPoolDuration              = 1.1f;
    [Range (0.0f, 1.0f)]
    public float AnimationBounceBackMoveDuration              = 0.15f;
    [Range (0.0f, 1.0f)]
    public float AnimationBounceBackScaleDuration             = 0.2f;
    [Range (0.0f, 2.0f)]
    public float AddMolusButtonStartupDuration                = 0.2f;
    /// <summary>
    /// Length of one shake cycle in BagItemController.StartHighlight, which repeats without end.
    /// </summary>
    [Range (0.0f, 2.0f)]
    public float HighlightMolusButtonLoopDuration             = 0.4f;
    /// <summary>
    /// Target scales for BagItemController.StartHighlightSelection: the image grows to 1.5×, while
    /// the background, at 0.4, shrinks below its normal size.
    /// </summary>
    [Range (1.0f, 2.0f)]
    public float MolusImageScaleWhenHighlighted               = 1.5f;
    [Range (0.0f, 2.0f)]
    public float BackgroundImageScaleWhenHighlighted          = 0.4f;
    [Range (0.0f, 2.0f)]
    public float AnimationPickupFloatingObjectDuration        = 1.6f;
    [Range (0.0f, 2.0f)]
    public float AnimationMovingMolusEncounterCharacterDuration = 1.0f;
    [Range (1.0f, 10.0f)]
    public float GameMainPanelStayOpenDuration                = 5.0f;
    /// <summary>
    /// Bag fade timings used by BagPanelController.Show and Hide: 2.5 s in and 0.3 s out by
    /// default.
    /// </summary>
    [Range (0.0f, 5.0f)]
    public float BagFadeInDuration                            = 2.5f;
    [Range (0.0f, 2.0f)]
    public float BagFadeOutDuration                           = 0.3f;
    /// <summary>
    /// Seconds per 180° turn of a slot background; a full turn takes twice this, 30 s by default.
    /// </summary>
    [Range (0.0f, 30.0f)]
    public float BagItemBackgroundHalfTurnRotationDuration    = 15.0f;
    public Vector2 PanelsOffsetWhenDisplayingBothInfoAndObjectives = new Vector2 (180.0f, 0.0f);
    
    /// <summary>
    /// AimController loads aim sprites from the bundle named by AssetBundleName.
    /// </summary>
    [Header ("Application")]
    public string AssetBundleName                             = "gamebundle";
    public string DefaultAssetBundleVariantName               = "hd";
    public int MaximumSDWidthIncluded                         = 1280;
    public AssetBundleVariantSettingEnum VariantSelection     = AssetBundleVariantSettingEnum.ForceHD;
    public int NbLevelsWonToAskForRating                      = 10;
    public int NbLevelsWonSinceLastUpdateToAskForRating       = 5;
    [Range (1.0f, 5.0f)]
    public float TimeScaleWhenPlayingWaitingActions           = 4.0f;
    [Range (0.0f, 0.2f)]
    public float MinimumMoveDistanceToSlide                   = 0.1f;
    [Range (0.1f, 2.0f)]
    public float MaximumDurationToSlide                       = 1.0f;
    /// <summary>
    /// Two fractions on different scales: on a 1920-wide screen 0.33 is about 634, while 0.04 is
    /// about 77.
    /// </summary>
    [Range (0.0f, 0.5f)]
    public float LevelSelectPctOfWidthToSlide                 = 0.33f;
    [Range (0.0f, 0.1f)]
    public float LevelSelectMaxPctOfWidthToClick              = 0.04f; 
    [Range (0.0f, 1.0f)]
    public float ControllerMoveThreshold                      = 0.6f;
    /// <summary>
    /// These are plain strings, so renaming a layer, sorting layer or tag in the project does not
    /// update them.
    /// </summary>
    public string HiddenLayerName                             = "Hidden";
    public string SwimmerSortingLayer                         = "1. Items";
    public string OverSwimmerSortingLayer                     = "3. Over Items";
    public string OverallSortingLayer                         = "5. Overall";
    public string GlobalControllersTag                        = "Global Controllers";
    public string ShadowTag                                   = "Shadow";
    [Tooltip ("Every X minutes we will try to increase settings quality level")]
    public int NbOfMinutesBeforeTryingToIncreaseSettingsQualityLevel = 15;
    [Tooltip ("Autosettings is going to try X times to increase quality level before forgiving")]
    public int AutosettingsMaxNbCheckes                       = 5;

    //SAVE FILES
    public SaveGameContainer UserAppDataContainer;
    /// <summary>
    /// Each kind of saved data has its own container, format and filename or key, so one can move
    /// to different storage without touching the others.
    /// </summary>
    public SaveGameFormat UserAppDataFormat                   = SaveGameFormat.Binary;
    public string UserAppDataFilenameOrKey                    = "UserAppData.bin";

    public SaveGameContainer UserStatDataContainer;
    /// <summary>
    /// User stat data has two format and name pairs, one for a consolidated copy and one for the
    /// plain data, plus its own cloud flag.
    /// </summary>
    public SaveGameFormat UserStatDataConsolidatedFormat      = SaveGameFormat.Binary;
    public string UserStatDataConsolidatedFilenameOrKey       = "UserStatDataConsolidated.bin";
    public SaveGameFormat UserStatDataFormat                  = SaveGameFormat.Binary;
    public string UserStatDataFilenameOrKey                   = "UserStatData.bin";
    public bool UserStatDataSaveToCloudIfPossible             = true;

    public SaveGameFormat UserPreferencesFormat;
    /// <summary>
    /// User preferences default to PlayerPrefs, the only container given an initial value here.
    /// </summary>
    public SaveGameContainer UserPreferencesContainer         = SaveGameContainer.PlayerPrefs;
    public string UserPreferencesFilenameOrKey                = "UserPreferences.json";

    public SaveGameContainer UserCompletionContainer;
    public SaveGameFormat UserCompletionFormat                = SaveGameFormat.Binary;
    public string UserCompletionFilenameOrKey                 = "UserCompletion.bin";
    public bool UserCompletionSaveToCloudIfPossible           = true;

    public SaveGameContainer LocalAchievementsResultContainer;
    public SaveGameFormat LocalAchievementsResultFormat       = SaveGameFormat.Binary;
    public string LocalAchievementsResultFilenameOrKey        = "LocalAchievementsResult.bin";
}
