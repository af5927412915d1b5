using System;
using System.Collections;
using System.Xml.Linq;
using TiledSharp;
using UnityEngine;

/// <summary>
/// Sets the game going: lives on the GlobalControllers object, which is kept across scenes, loads
/// the game's data, builds the mission from the level files and initializes the managers in the
/// order their reads need. LoadingPage waits on DoWaitLoad before leaving the loading scene.
/// </summary>
[DisallowMultipleComponent]
public class Main : MonoBehaviour
{
    #region Init

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Coroutine: loads settings, effects and prefabs, saves and bundles, the mission, then the
    /// managers that read them.
    /// </summary>
    public IEnumerator DoWaitLoad()
    {
        ScriptableObjectsManager.Load();

        SaveGameHelper.Init();
        StoreManager.Init();
        AssetBundlesManager.Init();
        AssetBundlesManager.LoadBundle(ScriptableObjectsManager.Settings.AssetBundleName, true);

        Mission mission = new Mission();
        yield return StartCoroutine(DoWaitBuildMission(mission));

        AchievementsManager achievementsManager = GetComponent<AchievementsManager>();
        achievementsManager.Init();
        UserDataManager.Init(mission, achievementsManager);
        GetComponent<TmxController>().Init();
        GetComponent<SettingsManager>().Init();
    }

    /// <summary>
    /// A chapter per chapter number up to Settings.NbChapters and a level per level file found, with
    /// a goal per UId that the level's goals declare.
    /// </summary>
    private IEnumerator DoWaitBuildMission(Mission mission)
    {
        for (int chapterNb = 1; chapterNb <= ScriptableObjectsManager.Settings.NbChapters; chapterNb++)
        {
            ChapterMission chapterMission = new ChapterMission(chapterNb);
            for (int levelNb = 1; ; levelNb++)
            {
                string xmlFilename = chapterNb.ToString("000") + "_" + levelNb.ToString("000") + ".tmx.xml";
                WWW www = new WWW(GameDataHelper.GetStreamingAssetFilepath("Levels", xmlFilename));
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    break;
                }

                LevelMission levelMission = new LevelMission(levelNb);
                TmxMap tmxMap = new TmxMap(XDocument.Parse(www.text), "");
                if (tmxMap.ObjectGroups.Contains("00_Goals"))
                {
                    foreach (TmxObject goal in tmxMap.ObjectGroups["00_Goals"].Objects)
                    {
                        if (goal.Properties.ContainsKey("UId"))
                        {
                            levelMission.AddGoal(Convert.ToInt32(goal.Properties["UId"]));
                        }
                    }
                }
                chapterMission.AddLevel(levelMission);
            }
            mission.AddChapter(chapterMission);
        }
    }

    #endregion

    #region Frame and quit

    private void Update()
    {
        StoreManager.Update();
    }

    /// <summary>
    /// Quitting (StoreManager.Exit, then Application.Quit) saves the user data and closes the
    /// managers.
    /// </summary>
    private void OnApplicationQuit()
    {
        UserDataManager.Exit();
        GetComponent<AchievementsManager>().Exit();
        AssetBundlesManager.Exit();
        SaveGameHelper.Exit();
    }

    #endregion
}
