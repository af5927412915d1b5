/*
 * Static hub for the player's saved data: mission completion, stats, app data and preferences,
 * along with the current chapter and level. Init must run first. It stores the Mission and
 * AchievementsManager, loads each saved block through SaveGameHelper and creates an empty object
 * when a load gives null, restores the chapter, then replays achievement checks. Later calls read
 * and change this shared state and write it back through the Save methods. Most methods use
 * _mission and _userStatData without null checks, so they throw if called before Init. Completion
 * progress also decides chapter-wide and global achievements.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class UserDataManager
{

    #region STATIC VARIABLES
    
    /// <summary>
    /// Assigning the current value does nothing. A new value is also written into UserAppData, so
    /// the next SaveUserAppData stores it.
    /// </summary>
    public static int CurrentChapter
    {
        get { return _currentChapter;}
        set
        {
            if (value != _currentChapter)
            {
                _currentChapter = value;

                if (UserAppData != null)
                {
                    UserAppData.CurrentChapter = _currentChapter;
                }
            }
        } 
    }
    /// <summary>
    /// Unlike CurrentChapter, assigning this is not copied into UserAppData. It starts at 1 on each
    /// run.
    /// </summary>
    public static int CurrentLevel = 1;

    public static float DayNightCurrentHour = 0;
    public static bool DayNightIsGoingForward = true;
    
    /// <summary>
    /// Derived from the chapter number. For example, chapter 4 gives River and chapter 6 gives Sea.
    /// Any chapter outside 1 to 8 logs an error and falls back to SwimmingPool.
    /// </summary>
    public static LevelEnvironmentEnum CurrentLevelEnvironment
    {
        get
        {
            switch (_currentChapter)
            {
                case 1:
                case 2:
                case 5:
                case 8:
                    return LevelEnvironmentEnum.SwimmingPool;
                case 4:
                case 7:
                    return LevelEnvironmentEnum.River;
                case 3:
                case 6:
                    return LevelEnvironmentEnum.Sea;
                default:
                    DebugHelper.LogError("Unknown environment for chapter " + _currentChapter);
                    return LevelEnvironmentEnum.SwimmingPool;
            }
        }
    }

    public static string LastCutsceneName = null;

    #endregion

    #region Private Static Variables

    /// <summary>
    /// Reset version stored with the completion save. Init reads it from the saved completion, or
    /// sets 0 when there is none, and ResetAndSave raises it by one.
    /// </summary>
    private static int _currentSaveVersion = 0;
    /// <summary>
    /// Backing store for CurrentChapter. It is one-based and defaults to 1.
    /// </summary>
    private static int _currentChapter = 1;
    
    private static UserAppData _userAppData = null;
    private static UserStatData _userStatData = null;
    private static UserPreferences _userPreferences = null;

    private static Mission _mission;
    private static AchievementsManager _achievementsManager;

    /// <summary>
    /// False while Init runs and set to true only as Init's last step. IsInitialized exposes it.
    /// </summary>
    private static bool _isInitialized = false;
    #endregion

    #region Public methods

    public static void Init(Mission mission, AchievementsManager achievementsManager)
    {
        // Cleared first so that IsInitialized reads false during a repeated Init.
        _isInitialized = false;

        _achievementsManager = achievementsManager;

        _currentSaveVersion = 0;
        _mission = mission;

        UserSavedCompletion completion =
            SaveGameHelper.Load<UserSavedCompletion>(ScriptableObjectsManager.Settings.UserCompletionFormat,
                ScriptableObjectsManager.Settings.UserCompletionContainer,
                ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);

        
        // Each saved level completion is replayed into the mission with the last argument true. A
        // missing save, or one with a null list, leaves the mission as it is and the save version
        // at 0.
        if (completion != null && completion.Completion != null)
        {
            _currentSaveVersion = completion.ResetVersion;
            foreach (var levelCompletion in completion.Completion)
            {
                _mission.SetCompletedGoals(levelCompletion.ChapterNumber, levelCompletion.LevelNumber, levelCompletion.CompletedGoalUIds, true);
                    
            }
        }

        // The result of this cloud load is not read here.
        if (ScriptableObjectsManager.Settings.UserCompletionSaveToCloudIfPossible &&
            SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserCompletionFormat,
                ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        }

        _userStatData = SaveGameHelper.Load<UserStatData>(ScriptableObjectsManager.Settings.UserStatDataFormat,
            ScriptableObjectsManager.Settings.UserStatDataContainer,
            ScriptableObjectsManager.Settings.UserStatDataFilenameOrKey);

        // Stats, app data and preferences each fall back to a new empty object when nothing could
        // be loaded.
        if (_userStatData == null)
        {
            _userStatData = new UserStatData();
        }

        if (ScriptableObjectsManager.Settings.UserStatDataSaveToCloudIfPossible &&
             SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserStatDataConsolidatedFormat,
                ScriptableObjectsManager.Settings.UserStatDataConsolidatedFilenameOrKey);
        }

        _userAppData = SaveGameHelper.Load<UserAppData>(ScriptableObjectsManager.Settings.UserAppDataFormat,
            ScriptableObjectsManager.Settings.UserAppDataContainer,
            ScriptableObjectsManager.Settings.UserAppDataFilenameOrKey);

        if (_userAppData == null)
        {
            _userAppData = new UserAppData();
        }
        
        _userPreferences = SaveGameHelper.Load<UserPreferences>(ScriptableObjectsManager.Settings.UserPreferencesFormat,
            ScriptableObjectsManager.Settings.UserPreferencesContainer,
            ScriptableObjectsManager.Settings.UserPreferencesFilenameOrKey);

        if (_userPreferences == null)
        {
            _userPreferences = new UserPreferences();
        }

        // The fullscreen flag comes from PlayerPrefs, not from the loaded preferences. A missing
        // key counts as fullscreen because of the default of 1.
        _userPreferences.IsFullscreen = PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 1) == 1;

        // Only a positive saved chapter replaces the default. The backing field is written
        // directly, so the setter does not write it back into app data.
        if (UserAppData != null && UserAppData.CurrentChapter > 0)
        {
            _currentChapter = UserAppData.CurrentChapter;
        }

        // Runs after the saved completion has been replayed, so the achievement checks see the
        // loaded progress.
        CheckForAlreadyCompletedAchievements();
        ForceUpdateStats();

        _isInitialized = true;
    }

    /// <summary>
    /// Runs only when the manager asks for it, and at most once per application version. It stores
    /// Application.version and clears the manager's flag before checking. For each chapter from 1
    /// to NbChapters, it grants the chapter's swim-out and all-goal achievements where they are met
    /// and adds up completed goals. All_Objectives is granted only if no chapter was short.
    /// Example: 120 completed goals in total grant Objectives_100 and Objectives_50 but not
    /// Objectives_150.
    /// </summary>
    public static void CheckForAlreadyCompletedAchievements()
    {
        if (_achievementsManager != null && _achievementsManager.MustCheckForAlreadyCompletedAchievement && _userAppData != null)
        {
            // A null stored version or a different one both lead to a check. The new version
            // string is kept only when app data is next saved.
            if (_userAppData.LastVersionNbAlreadyCompletedAchievementCheck == null
                || _userAppData.LastVersionNbAlreadyCompletedAchievementCheck != Application.version)
            {
                _userAppData.LastVersionNbAlreadyCompletedAchievementCheck = Application.version;
                
                _achievementsManager.MustCheckForAlreadyCompletedAchievement = false;
                bool hasCompletedEveryGoal = true;
                int nbGoalsCompleted = 0;
                for (int chapterIndexOneBased = 1;
                    chapterIndexOneBased <= ScriptableObjectsManager.Settings.NbChapters;
                    chapterIndexOneBased++)
                {
                    if (_mission.UserHasCompletedEverySwimOutGoalInChapter(chapterIndexOneBased))
                    {
                        AchievementEnum? allSwimOutAchievement =
                            GameDataHelper.GetAllSwimOutAchievementEnumForChapter(chapterIndexOneBased);

                        // GameDataHelper can give null for a chapter, and then that chapter's
                        // achievement is skipped.
                        if (allSwimOutAchievement != null)
                        {
                            _achievementsManager.CompleteAchievement((AchievementEnum)allSwimOutAchievement);
                        }
                    }

                    if (_mission.GetNumberOfGoalsCompletedInChapter(chapterIndexOneBased) >=
                        _mission.GetNumberOfGoalsInChapter(chapterIndexOneBased))
                    {
                        AchievementEnum? allObjectiveAchievement =
                            GameDataHelper.GetAllGoalAchievementEnumForChapter(chapterIndexOneBased);

                        if (allObjectiveAchievement != null)
                        {
                            _achievementsManager.CompleteAchievement((AchievementEnum)allObjectiveAchievement);
                        }
                    }
                    else
                    {
                        // Cleared when a chapter's goals are not all done; only every goal in
                        // every chapter grants All_Objectives.
                        hasCompletedEveryGoal = false;
                    }

                    nbGoalsCompleted += _mission.GetNumberOfGoalsCompletedInChapter(chapterIndexOneBased);
                }

                if (hasCompletedEveryGoal)
                {
                    _achievementsManager.CompleteAchievement(AchievementEnum.All_Objectives);
                }

                if (nbGoalsCompleted >= 150)
                {
                    _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_150);
                }
                if (nbGoalsCompleted >= 100)
                {
                    _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_100);
                }

                if (nbGoalsCompleted >= 50)
                {
                    _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_50);
                }
            }

        }
    }

    /// <summary>
    /// Fetches completion from the cloud only when the setting allows it and the cloud is
    /// available; otherwise it does nothing.
    /// </summary>
    public static void CheckForUserCompletionUpdateFromCloud()
    {
        if (ScriptableObjectsManager.Settings.UserCompletionSaveToCloudIfPossible &&
            SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserCompletionFormat,
                ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        }
    }

    /// <summary>
    /// Writes the current chapter into app data and saves it. It then pushes the fullscreen flag
    /// back into PlayerPrefs and saves PlayerPrefs, but only if preferences exist.
    /// </summary>
    public static void Exit()
    {
        UserAppData.CurrentChapter = CurrentChapter;
        SaveUserAppData();
        
        
        if (_userPreferences != null)
        {
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", _userPreferences.IsFullscreen ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The order matters. PlayerPrefs are wiped first, including the fullscreen key. Mission
    /// completion is cleared and the save version raised before the completion save, so the new
    /// save carries the new version. Stats are reset, with their own reset version plus one, only
    /// when StoreManager.HasStats. App data and preferences are reset and saved last.
    /// </summary>
    public static void ResetAndSave()
    {
        DebugHelper.Log("ResetAndSave", true);

        DayNightCurrentHour = 0;
        DayNightIsGoingForward = true;
        
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        DebugHelper.Log("PlayerPrefs have been deleted", true);
        
        _mission.ResetUserCompletion();
        _currentSaveVersion++;
        SaveUserMissionCompletion();

        if (StoreManager.HasStats)
        {
            _userStatData.Reset(_userStatData.ResetVersion + 1);
            SaveUserStatData();
        }
        
        _userAppData.Reset();
        SaveUserAppData();

        _userPreferences.Reset();
        SaveUserPreferences();
    }

    /// <summary>
    /// Returns false for every chapter and level.
    /// </summary>
    public static bool IsLevelLocked(int chapterNumber, int levelNumber)
    {
        return false;
    }

    /// <summary>
    /// Adds the given amounts to the stat counters. Null stat data only logs, and nothing changes.
    /// After the update, every objective threshold that is met is granted again on each call.
    /// Example: NbObjectives of 100 grants Objectives_100 and Objectives_50. A null
    /// _achievementsManager would throw here.
    /// </summary>
    public static void UpdateUserStatData(int nbMovesToAdd, int nbObjectivesToAdd, int nbSwimOutToAdd,int nbPrimaryObjectivesToAdd,int nbSecondaryObjectivesToAdd)
    {
        if (_userStatData == null)
        {
            DebugHelper.Log("UpdateUserStatData : _userStatData is null", false);
        }
        else
        {
            _userStatData.UpdateNbMoveInputs(nbMovesToAdd);
            _userStatData.UpdateNbObjectives(nbObjectivesToAdd);
            _userStatData.UpdateNbSwimOut(nbSwimOutToAdd);
            _userStatData.UpdateNbPrimaryObjectives(nbPrimaryObjectivesToAdd);
            _userStatData.UpdateNbSecondaryObjectives(nbSecondaryObjectivesToAdd);
            
            if (_userStatData.NbObjectives >= 150)
            {
                _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_150);
            }
            if (_userStatData.NbObjectives >= 100)
            {
                _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_100);
            }
            if (_userStatData.NbObjectives >= 50)
            {
                _achievementsManager.CompleteAchievement(AchievementEnum.Objectives_50);
            }
        }
    }

    /// <summary>
    /// Acts only when the stats report unsaved changes. When cloud saving is enabled and available,
    /// this branch calls LoadFromCloud with the consolidated format and key. _userStatData.Save
    /// runs only in the other case.
    /// </summary>
    public static void SaveUserStatData()
    {
        if (_userStatData == null)
        {
            DebugHelper.Log("SaveUserStatData : _userStatData is null", false);
        }
        else
        { 
            if (_userStatData.HasUnsavedChanges())
            {
                if (ScriptableObjectsManager.Settings.UserStatDataSaveToCloudIfPossible &&
                    SaveGameHelper.IsCloudAvailable())
                {
                    SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserStatDataConsolidatedFormat, 
                        ScriptableObjectsManager.Settings.UserStatDataConsolidatedFilenameOrKey);
                }
                else
                {
                    _userStatData.Save();
                }
            }
        }

    }

    public static void ForceUpdateStats()
    {
    }

    /// <summary>
    /// Raises the stat objective count to at least the number of completed goals in the mission,
    /// and never lowers it. Example: stats at 40 with 45 completed goals becomes 45.
    /// </summary>
    public static void CheckUserStatDataConsistency()
    {
        int nbCompletedGoals = GetNumberOfGoalsCompletedInAllChapters();

        if (_userStatData.NbObjectives < nbCompletedGoals)
        {
            _userStatData.SetNbObjectives(nbCompletedGoals);
        }
    }

    /// <summary>
    /// Returns -1 without counting when stat data is missing. Otherwise it raises the app-data
    /// counter and returns the new value. The counter is kept only once app data is saved.
    /// </summary>
    public static int IncrementNbLevelsWonSinceLastUpdate()
    {
        if (_userStatData == null)
        {
            DebugHelper.Log("IncrementNbLevelsWonSinceLastUpdate : _userStatData is null", false);
            return -1;
        }

        _userAppData.NbLevelsWonSinceLastUpdate++;

        return _userAppData.NbLevelsWonSinceLastUpdate;
    }

    /// <summary>
    /// Skipped when Settings is null. A failed save is only logged here.
    /// </summary>
    public static void SaveUserAppData()
    {
        if (ScriptableObjectsManager.Settings != null)
        {
            if (!SaveGameHelper.Save(UserAppData, ScriptableObjectsManager.Settings.UserAppDataFormat,
                ScriptableObjectsManager.Settings.UserAppDataContainer,
                ScriptableObjectsManager.Settings.UserAppDataFilenameOrKey))
            {
                DebugHelper.LogError("Error while saving user data. They have been reseted.");
            }
        }
    }

    /// <summary>
    /// A null or empty list does nothing. Goals are marked with the last argument false, unlike the
    /// replay in Init. Chapter achievements are checked only when the chapter has both achievement
    /// values.
    /// </summary>
    public static void UpdateUserMissionCompletion(int chapterNumber, int levelNumber, List<int> newlyCompletedGoalUIds)
    {
        if (newlyCompletedGoalUIds != null && newlyCompletedGoalUIds.Count > 0)
        {
            _mission.SetCompletedGoals(chapterNumber, levelNumber, newlyCompletedGoalUIds, false);

            //Store commmon achievement
            AchievementEnum? allSwimOutAchievement = GameDataHelper.GetAllSwimOutAchievementEnumForChapter(chapterNumber);
            AchievementEnum? allGoalAchievement = GameDataHelper.GetAllGoalAchievementEnumForChapter(chapterNumber);
            
            if (allSwimOutAchievement != null && allGoalAchievement != null)
            {
                if (_mission.UserHasCompletedEverySwimOutGoalInChapter(chapterNumber))
                {
                    _achievementsManager.CompleteAchievement((AchievementEnum)allSwimOutAchievement);
                }

                if (_mission.GetNumberOfGoalsCompletedInChapter(chapterNumber)
                    >= _mission.GetNumberOfGoalsInChapter(chapterNumber))
                {
                    
                    _achievementsManager.CompleteAchievement((AchievementEnum)allGoalAchievement);

                    bool allLevelsCompletedForEveryChapter = true;

                    for (int chapterIndexOneBasedToCheck = 1; 
                        chapterIndexOneBasedToCheck <= ScriptableObjectsManager.Settings.NbChapters; 
                        chapterIndexOneBasedToCheck++)
                    {
                        // The current chapter is skipped because the enclosing branch has already
                        // found it complete. The first chapter that is short stops the loop.
                        if (chapterIndexOneBasedToCheck != chapterNumber
                            && _mission.GetNumberOfGoalsCompletedInChapter(chapterIndexOneBasedToCheck)
                            < _mission.GetNumberOfGoalsInChapter(chapterIndexOneBasedToCheck))
                        {
                            allLevelsCompletedForEveryChapter = false;
                            break;
                        }
                    }

                    if (allLevelsCompletedForEveryChapter)
                    {
                        _achievementsManager.CompleteAchievement(
                            AchievementEnum.All_Objectives);

                    }
                }
            }
        }
    }

    /// <summary>
    /// With cloud saving enabled and available, this only calls LoadFromCloud. Otherwise it packs
    /// the current save version with the mission's completion list and saves it.
    /// </summary>
    public static void SaveUserMissionCompletion()
    {
        if (ScriptableObjectsManager.Settings.UserCompletionSaveToCloudIfPossible && 
            SaveGameHelper.IsCloudAvailable())
        {
            SaveGameHelper.LoadFromCloud(ScriptableObjectsManager.Settings.UserCompletionFormat, 
                ScriptableObjectsManager.Settings.UserCompletionFilenameOrKey);
        }
        else
        {
            UserSavedCompletion userSavedCompletion =
                new UserSavedCompletion(_currentSaveVersion, _mission.GetUserMissionCompletion());

            userSavedCompletion.Save();
        }
            
    }
    
    
    /// <summary>
    /// Created on first access if needed, so it never returns null. A read before Init gets an
    /// empty object that Init's load will replace.
    /// </summary>
    public static UserAppData UserAppData
    {
        get
        {
            if (_userAppData == null)
            {
                _userAppData = new UserAppData();
            }
            return _userAppData;
        }
    }
    
    public static UserPreferences UserPreferences
    {
        get
        {
            if (_userPreferences == null)
            {
                _userPreferences = new UserPreferences();
            }
            return _userPreferences;
        }
    }

    /// <summary>
    /// If the save fails, the in-memory preferences are reset to defaults.
    /// </summary>
    public static void SaveUserPreferences()
    {
        if (!SaveGameHelper.Save(UserPreferences, ScriptableObjectsManager.Settings.UserPreferencesFormat,
            ScriptableObjectsManager.Settings.UserPreferencesContainer,
            ScriptableObjectsManager.Settings.UserPreferencesFilenameOrKey))
        {
            DebugHelper.LogError("Error while saving user preferences. They have been reseted.");
            UserPreferences.Reset();
        }
    }

    public static int GetNumberOfLevelsInChapter(int chapterNumber)
    {
        return _mission.GetNumberOfLevelsInChapter(chapterNumber);
    }
    
    public static LevelMission GetLevelMission(int chapterNumber, int levelNumber)
    {
        return _mission.GetLevelMission(chapterNumber, levelNumber);
    }

    public static int GetNumberOfGoalsInChapter(int chapterNumber)
    {
        return _mission.GetNumberOfGoalsInChapter(chapterNumber);
    }

    public static int GetNumberOfGoalsCompletedInChapter(int chapterNumber)
    {
        return _mission.GetNumberOfGoalsCompletedInChapter(chapterNumber);
    }
    
    /// <summary>
    /// Sums chapters 1 to NbChapters. With NbChapters at 0 the result is 0.
    /// </summary>
    public static int GetNumberOfGoalsCompletedInAllChapters()
    {
        int nbGoalsCompleted = 0;
        for (int i = 1; i <= ScriptableObjectsManager.Settings.NbChapters; i++)
        {
            nbGoalsCompleted += GetNumberOfGoalsCompletedInChapter(i);
        }

        return nbGoalsCompleted;
    }

    /// <summary>
    /// Counts the entries in the mission's completion list.
    /// </summary>
    public static int GetNumberOfLevelsCompleted()
    {
        return _mission.GetUserMissionCompletion().Count;
    }

    /// <summary>
    /// Goes to the next level of the same chapter if there is one. Otherwise it goes to level 1 of
    /// the next chapter, saving the chapter first, or to the level select scene after the last
    /// chapter. Example: at level 10 of a 10-level chapter 2 with NbChapters 8, it moves to chapter
    /// 3, level 1, and loads GameScene.
    /// </summary>
    public static void DoNextLevelAction()
    {
        int nbLevelsInChapter = GetNumberOfLevelsInChapter(UserDataManager.CurrentChapter);
        if (nbLevelsInChapter > UserDataManager.CurrentLevel)
        {
            UserDataManager.CurrentLevel = UserDataManager.CurrentLevel + 1;
            ApplicationHelper.LoadScene("GameScene");
        }
        else
        {
            if (ScriptableObjectsManager.Settings.NbChapters >= (UserDataManager.CurrentChapter+1))
            {
                UserDataManager.CurrentChapter = UserDataManager.CurrentChapter + 1;
                UserDataManager.CurrentLevel = 1;
                
                UserDataManager.UserAppData.CurrentChapter = UserDataManager.CurrentChapter;
                UserDataManager.SaveUserAppData();
                ApplicationHelper.LoadScene("GameScene");
            }
            else
            {
                ApplicationHelper.LoadScene("LevelSelectScene");
            }
        }

    }
    

    public static bool IsInitialized { get { return _isInitialized; } }
    #endregion
} 
