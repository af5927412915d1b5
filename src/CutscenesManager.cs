/*
 * Chooses and loads the cutscene scene that follows a level. When the last level of a chapter is
 * done and another chapter exists, it plays the next-chapter scene; otherwise it plays one of the
 * scenes for the current level's environment. Each environment keeps its own index, which starts
 * at a random scene and then steps through the array in order, wrapping at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class CutscenesManager : MonoBehaviour
{
    public List<GoalCompletionEnum> GoalsCompletion { get; set; }
    public Cutscene NextChapterScene;
    public Cutscene[] PoolScenes;
    public Cutscene[] RiverScenes;
    public Cutscene[] SeaScenes;


    /// <summary>
    /// -1 means no scene of that environment has played yet on this component, so the first use
    /// picks a random start.
    /// </summary>
    private int _currentPoolSceneIndex = -1;
    private int _currentRiverSceneIndex = -1;
    private int _currentSeaSceneIndex = -1;

    public void PlayScene()
    {
        string sceneName = null;
        // E.g. a chapter of 10 levels with CurrentLevel 10 and CurrentChapter 2 of 3: 10 <= 10 and
        // 3 >= 3, so the next-chapter scene plays. In chapter 3 of 3 the test is 3 >= 4, so it
        // falls through to the environment scenes.
        if (UserDataManager.GetNumberOfLevelsInChapter(UserDataManager.CurrentChapter) <= UserDataManager.CurrentLevel
            && ScriptableObjectsManager.Settings.NbChapters >= UserDataManager.CurrentChapter + 1)
        {
            // end of chapter
            sceneName = NextChapterScene.SceneName;
        }
        else
        {
            switch (UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.SwimmingPool:
                    if (_currentPoolSceneIndex < 0)
                    {
                        // Each scene array must hold at least one scene, or the indexing below
                        // throws.
                        _currentPoolSceneIndex = UnityEngine.Random.Range(0, PoolScenes.Length);
                    }
                    sceneName = PoolScenes[_currentPoolSceneIndex].SceneName;
                    // With 3 scenes and a random start of 1, successive calls play 1, 2, 0, 1.
                    _currentPoolSceneIndex++;
                    if (_currentPoolSceneIndex >= PoolScenes.Length)
                    {
                        _currentPoolSceneIndex = 0;
                    }
                    break;
                case LevelEnvironmentEnum.River:
                    if (_currentRiverSceneIndex < 0)
                    {
                        _currentRiverSceneIndex = UnityEngine.Random.Range(0, RiverScenes.Length);
                    }
                    sceneName = RiverScenes[_currentRiverSceneIndex].SceneName;
                    _currentRiverSceneIndex++;
                    if (_currentRiverSceneIndex >= RiverScenes.Length)
                    {
                        _currentRiverSceneIndex = 0;
                    }
                    break;
                case LevelEnvironmentEnum.Sea:
                    if (_currentSeaSceneIndex < 0)
                    {
                        _currentSeaSceneIndex = UnityEngine.Random.Range(0, SeaScenes.Length);
                    }
                    sceneName = SeaScenes[_currentSeaSceneIndex].SceneName;
                    _currentSeaSceneIndex++;
                    if (_currentSeaSceneIndex >= SeaScenes.Length)
                    {
                        _currentSeaSceneIndex = 0;
                    }
                    break;
                default:
                    // Any other environment leaves sceneName null.
                    break;
            }
        }

        // Restores normal time before the load, and rendering on every frame after it.
        Time.timeScale = 1;
        ApplicationHelper.LoadScene(sceneName);
        UserDataManager.LastCutsceneName = sceneName;

        OnDemandRendering.renderFrameInterval = 1;
    }
}
