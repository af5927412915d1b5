/*
 * Provides the store integration as a static API guarded by an initialization flag. Init sets the
 * flag once and warns on repeat calls; Exit clears it and quits unless told not to. Achievements
 * only log, while stats and rich presence do nothing. HasStats is always false, and OpenProduct
 * opens the given fallback URL without using the app id.
 */
using UnityEngine;

public static class StoreManager
{
    private static bool _isInitialized;

    public static void Init()
    {
        if (_isInitialized)
        {
            DebugHelper.LogWarning("StoreManager already initialized");
            return;
        }
        _isInitialized = true;
    }

    public static void Update()
    {
    }

    public static void DisplayAchievementsList()
    {
        // A warning is logged when uninitialized; nothing else happens in either case.
        if (!_isInitialized)
        {
            DebugHelper.LogWarning("(StoreManager) Not initialized");
        }
    }

    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public static void OpenProduct(uint steamAppId, string urlIfNotSteam)
    {
        Application.OpenURL(urlIfNotSteam);
    }

    public static void CompleteAchievement(string id)
    {
        DebugHelper.Log($"(StoreManager) CompleteAchievement({id})");
    }

    public static void UpdateStat(string id, long value)
    {
    }

    public static void SetRichPresence(string key, string value)
    {
    }

    public static void ClearRichPresence()
    {
    }

    /// <summary>
    /// This function must be called at Application quitting time
    /// </summary>
    public static void Exit(bool shouldQuit = true)
    {
        // Clearing the flag lets a later Init run again without the warning.
        _isInitialized = false;
        if (shouldQuit)
        {
            Application.Quit();
        }
    }

    public static bool IsInitialized
    {
        get { return _isInitialized; }
    }

    /// <summary>
    /// Returns true if the local user's data is available
    /// and has been loaded.
    /// </summary>
    public static bool HasStats
    {
        get
        {
            return false;
        }
    }
}
