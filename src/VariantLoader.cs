/*
 * Swaps the sprites of this object and its children for same-named sprites from the configured
 * asset bundle when the active variant is not the default one, and rescales the swapped sprite
 * transforms by AssetBundlesManager.ScaleFactor. Awake does this work once per object. It returns
 * early while settings are not loaded yet; otherwise it sets _hasApplied at the end, even when the
 * default variant meant nothing changed. A shared list of already scaled transforms keeps any
 * transform from being scaled twice across the separate passes over the root and its children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class VariantLoader : MonoBehaviour
{

    /// <summary>
    /// When false, only the root's own SpriteRenderer and MultipleSpritesController transforms are
    /// rescaled; child sprites are still swapped.
    /// </summary>
    public bool ScaleChildren = true;

    /// <summary>
    /// Fixes a bug onto android (UWP?) occurring when resuming the app from hiding
    /// With no OnDestroy method here, it does not load all the sprites at once but sprite by sprite
    /// I know this is a bad hack, but no more time to understand why this occurs
    /// </summary>
    [HideInInspector][SerializeField] private bool _hasApplied = false;

    /// <summary>
    /// Based on the current variant of the player, it will look forward if a better variant is found for its sprites
    /// If found, it replaces it while keeping track of its variant display to applying scale on it
    /// </summary>
    private void Awake()
    {
        // A second Awake on an object already processed would scale it again, so it stops here.
        if (_hasApplied) return;

        // May happen at the first loading of the game when ScriptableObjectsManager has not been loaded yet
        // (at this moment, we have not switch to the menu scene)
        if (ScriptableObjectsManager.Settings == null) return;

        // Skips transforms already in the list or tagged with the shadow tag. It scales x and y by
        // the factor and keeps z, then divides each direct child's local x and y by the same
        // factor so its world offset stays the same. With factor 2, a scale of (1,1,1) becomes
        // (2,2,1), and a child at local (4,2) moves to (2,1), which the doubled parent scale maps
        // back to (4,2).
        System.Action<List<Transform>, Transform> addTransformAndUpdateItsSpritesAndChildrenScale = (List<Transform> transforms, Transform t) =>
        {
            if (!transforms.Contains(t) && t.tag != ScriptableObjectsManager.Settings.ShadowTag)
            {
                float scaleFactor = AssetBundlesManager.ScaleFactor;
                Vector3 scale = t.localScale;
                t.localScale = new Vector3(scale.x * scaleFactor, scale.y * scaleFactor, scale.z);
                transforms.Add(t);

                for (int i = 0; i < t.childCount; ++i)
                {
                    Transform child = t.GetChild(i);
                    Vector3 position = child.localPosition;
                    position.x /= AssetBundlesManager.ScaleFactor;
                    position.y /= AssetBundlesManager.ScaleFactor;
                    child.localPosition = position;
                }
            }
        };

        List<Transform> transforms = new List<Transform>();

        // With the default variant nothing is loaded or scaled; only the flag is set below.
        if (AssetBundlesManager.GetVariant() != ScriptableObjectsManager.Settings.DefaultAssetBundleVariantName)
        {
            // Same variant as the root must have been loaded
            SpriteRenderer sr = gameObject.SafeGetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                // The lookup is by sprite name only. A null result keeps the current sprite and
                // logs a warning, and only a successful swap scales the transform.
                Sprite loadedSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(sr.sprite.name);
                if (loadedSprite != null)
                {
                    sr.sprite = loadedSprite;
                    addTransformAndUpdateItsSpritesAndChildrenScale(transforms, sr.transform);
                }
                else
                {
                    DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + sr.sprite.name);
                }
            }
            MultipleSpritesController msc = gameObject.SafeGetComponent<MultipleSpritesController>();
            if (msc != null)
            {
                for (int i = 0; i < msc.Data.Length; ++i)
                {
                    MultipleSpriteData msd = msc.Data[i];
                    if (msd.Sprite != null)
                    {
                        Sprite loadedSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(msd.Sprite.name);
                        if (loadedSprite != null)
                        {
                            msc.Data[i].Sprite = loadedSprite;
                        }
                        else
                        {
                            DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + msd.Sprite.name);
                        }
                    }
                }
                // The controller's transform is scaled once after all its entries are tried, even
                // if none of them had a variant.
                addTransformAndUpdateItsSpritesAndChildrenScale(transforms, msc.transform);
            }
            Image image = gameObject.SafeGetComponent<Image>();
            // Image sprites are swapped but never passed to the scaling step.
            if (image != null && image.sprite != null)
            {
                Sprite loadedSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(image.sprite.name);
                if (loadedSprite != null)
                {
                    image.sprite = loadedSprite;
                }
                else
                {
                    DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + image.sprite.name);
                }
            }

            // GetComponentsInChildren also returns the root's own components, so the root is
            // visited again here; the transforms list stops it from being scaled a second time.
            foreach (SpriteRenderer child in gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                if (child.sprite != null)
                {
                    Sprite loadedSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(child.sprite.name);
                    if (loadedSprite != null)
                    {
                        child.sprite = loadedSprite;
                        if(ScaleChildren) addTransformAndUpdateItsSpritesAndChildrenScale(transforms, child.transform);
                    }
                    else
                    {
                        DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + child.sprite.name);
                    }
                }
            }

            foreach (MultipleSpritesController child in gameObject.GetComponentsInChildren<MultipleSpritesController>())
            {
                for (int i = 0; i < child.Data.Length; ++i)
                {
                    MultipleSpriteData msd = child.Data[i];
                    if (msd.Sprite != null)
                    {
                        Sprite loadedSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(msd.Sprite.name);
                        if (loadedSprite != null)
                        {
                            child.Data[i].Sprite = loadedSprite;
                        }
                        else
                        {
                            DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + msd.Sprite.name);
                        }
                    }
                }
                // As at the root, this scaling does not depend on any entry having been swapped.
                if (ScaleChildren) addTransformAndUpdateItsSpritesAndChildrenScale(transforms, child.transform);
            }

            foreach (Image child in gameObject.GetComponentsInChildren<Image>())
            {
                if (child.sprite != null)
                {
                    Sprite loadedSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(child.sprite.name);
                    if (loadedSprite != null)
                    {
                        child.sprite = loadedSprite;
                    }
                    else
                    {
                        DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + child.sprite.name);
                    }
                }
            }
        }

        _hasApplied = true;
    }
}
