using System.Collections;
using UnityEngine;

/// <summary>
/// Loading page scene.
/// If the first level has never been finished, loads the game scene directly.
/// Otherwise loads the LevelSelect scene.
/// </summary>
public class LoadingPage : MonoBehaviour
{
    // Those variables are used when starting with Game Scene
    [Header("Used when starting with Game Scene")]
    [Tooltip("For testing when playing directly GameScene")]
    public int SceneTestChapterNb = 1;
    [Tooltip("For testing when playing directly GameScene")]
    public int SceneTestLevelNb = 1;

    // External
    public GameObject GlobalControllers;

    [SerializeField] private GameObject _xboxPressAButtonImage;

    /// <summary>
    /// Use for initialization.
    /// </summary>
    private IEnumerator Start()
    {
        float startTime = Time.time;

        Main main = GlobalControllers.GetComponent<Main>();

        yield return StartCoroutine(main.DoWaitLoad());

#if UNITY_ANDROID
        if (!Application.isEditor) DestroyImmediate(_xboxPressAButtonImage.gameObject);
#endif

        // Warm up shaders
        Shader.WarmupAllShaders();

        //Prepare to load next scene
        string nextLevel = "LevelSelectScene";
        if (!UserDataManager.UserAppData.HasFinishedLevel1)
        {
            // What to do when the player is very new
            nextLevel = "GameScene";
        }

        // Wait at least 2 seconds since start
        AsyncOperation asyncOp = ApplicationHelper.LoadSceneAsync(nextLevel);

        asyncOp.allowSceneActivation = false;

        // Wait for next scene load
        while (asyncOp.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        while (Time.time - startTime < 2f)
        {
            yield return new WaitForEndOfFrame();
        }

        asyncOp.allowSceneActivation = true;

        yield return null;
    }
}
