/*
 * Loads Unity asset bundles from the platform's folder under streaming assets and keeps them in a
 * dictionary keyed by bundle name, with or without a quality variant suffix. The variant is chosen
 * once and cached. Get and HasLoadedBundle try the variant name first and then the plain name, so
 * callers need not remember how a bundle was loaded. Init creates the dictionary once, and
 * LoadBundle and Get call it themselves if it has not run yet.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public static class AssetBundlesManager
{
    private const string AssetBundlesOutputPath = "AssetBundles";

    /// <summary>
    /// Keys are either a plain bundle name or the name plus '.' plus the variant, e.g. 'ui' or
    /// 'ui.hd'.
    /// </summary>
    private static Dictionary<string, AssetBundle> _bundles;
    private static string _variant;
    private static bool _hasAlreadyBeenInitialized;
    public static void Init()
    {
        if (!_hasAlreadyBeenInitialized)
        {
            _bundles = new Dictionary<string, AssetBundle>();

            _hasAlreadyBeenInitialized = true;
        }
    }
    public static void Exit()
    {
    }
    public static string GetVariant()
    {
        // The first call decides the variant and caches it. Settings are only checked for null, so
        // any available settings give 'hd'.
        if (_variant == null)
        {
            // get variant from configurable settings
            if (ScriptableObjectsManager.Settings != null)
            {
                _variant = "hd";
            }
            else
            {
                // no settings available ATM
                _variant = "sd";
                DebugHelper.LogWarning("GetVariant : couldn't get variant setting");
            }
        }
        return _variant;
    }
    public static float ScaleFactor
    {
        get
        {
            // Reads the cached field directly: 'sd' gives 2 and 'hd' gives 1. Before GetVariant
            // has run the field is null, which also gives 1.
            return _variant == "sd" ? 2f : 1f;
        }
    }

    public static void LoadBundle(string bundleName, bool useVariant)
    {
        // null check
        if (_bundles == null)
        {
            DebugHelper.LogWarning("trying to load bundle when asset bundles manager is not initialized");
            Init();
        }

        // build full name
        string bundleFullName = bundleName;
        if (useVariant)
        {
            // E.g. 'levels' becomes 'levels.hd' and is read from
            // <streamingAssets>/<platform>/levels.hd; without the variant it is stored as
            // 'levels'.
            bundleFullName += "." + GetVariant();
        }

        // already loaded ?
        if (!_bundles.ContainsKey(bundleFullName))
        {
            // A second load of the same full name is only logged, so each bundle file is opened
            // once.
            AssetBundle assetBundle = AssetBundle.LoadFromFile(GetBundlePathForLoadFromFile(bundleFullName));
            _bundles.Add(bundleFullName, assetBundle);
        }
        else
        {
            DebugHelper.Log("Asset bundle " + bundleFullName + " already loaded.");
        }
    }

    public static string GetBundlePathForLoadFromFile(string relativePath)
    {
        return Path.Combine(Path.Combine(Application.streamingAssetsPath, AssetBundlesManager.GetPlatformName()), relativePath);
    }

    public static bool HasLoadedBundle(string bundleName)
    {
        string bundleFullName = bundleName + "." + GetVariant();

        // A bundle loaded without its variant is kept under its plain name.
        return _bundles != null && (_bundles.ContainsKey(bundleFullName) || _bundles.ContainsKey(bundleName));
    }
    public static AssetBundle Get(string bundleName)
    {
        if (_bundles == null)
        {
            DebugHelper.LogWarning("trying to access bundle when asset bundles manager is not initialized");
            Init();
        }

        // build full name; a bundle loaded without its variant is kept under its plain name
        string bundleFullName = bundleName + "." + GetVariant();
        // E.g. if 'ui' was loaded without its variant, 'ui.hd' is missing and 'ui' is present, so
        // the plain key is used.
        if (!_bundles.ContainsKey(bundleFullName) && _bundles.ContainsKey(bundleName))
        {
            bundleFullName = bundleName;
        }

        // already loaded ?
        if (!_bundles.ContainsKey(bundleFullName))
        {
            DebugHelper.LogError("trying to access bundle " + bundleFullName + " that is not loaded");
            return null;
        }
        return _bundles[bundleFullName];
    }

    public static void AddBundle(string bundleFullName, AssetBundle bundle)
    {
        // Unlike LoadBundle, this does not initialize on demand, so Init must have run.
        // Dictionary.Add throws if the name is already present.
        _bundles.Add(bundleFullName, bundle);
    }

    public static string GetPlatformName()
    {
        return GetPlatformForAssetBundles(Application.platform);
    }

    /// <summary>
    /// Names the subfolder of streaming assets that holds the bundles for each player platform. Any
    /// platform not listed, such as the editor, gives null.
    /// </summary>
    private static string GetPlatformForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WebGLPlayer:
                return "WebGL";
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "Mac";
            case RuntimePlatform.LinuxPlayer:
                return "Linux";
            case RuntimePlatform.WSAPlayerX86:
            case RuntimePlatform.WSAPlayerX64:
            case RuntimePlatform.WSAPlayerARM:
                return "WSA";
            case RuntimePlatform.XboxOne:
                return "Xbox";
            case RuntimePlatform.tvOS:
                return "tvOS";
            case RuntimePlatform.Switch:
                return "Switch";
        }
        return null;
    }
}
