using UnityEngine;

/// <summary>
/// Assembles the prefabs of a level's fixed parts: ground, water, portals and ladders, corners and
/// lines, and decorations.
/// </summary>
public static class LevelPrefabsBuilder
{
    #region Build

    public static void Build(PrefabLibrarySO library, EffectsSO effects)
    {
        string itemsLayer = ScriptableObjectsManager.Settings.SwimmerSortingLayer;

        library.GroundPrefab = CreateSpritePrefab("Ground", itemsLayer);
        library.UndergroundPrefab = CreateSpritePrefab("Underground", itemsLayer);

        library.WaterPool1Prefab = CreateWaterPrefab("WaterPool1", effects);
        library.WaterPool2Prefab = CreateWaterPrefab("WaterPool2", effects);
        library.WaterRiverPrefab = CreateWaterPrefab("WaterRiver", effects);
        library.WaterSeaPrefab = CreateWaterPrefab("WaterSea", effects);

        library.LadderPrefab = CreatePortalPrefab("Ladder");
        library.PortalPrefab = CreatePortalPrefab("Portal");

        library.CornerPrefab = CreateSpritePrefab("Corner", itemsLayer);
        library.LinePrefab = CreateSpritePrefab("Line", itemsLayer);

        library.TiledDecoPrefab = CreateDecoPrefab("TiledDeco");
        library.TiledDecoShadowPrefab = CreateDecoPrefab("TiledDecoShadow");
        library.TiledDecoShadowPrefab.AddComponent<SpriteShadow>();
        library.TiledDecoWindPrefab = CreateWindDecoPrefab("TiledDecoWind", false);
        library.TiledDecoSoftWindPrefab = CreateWindDecoPrefab("TiledDecoSoftWind", true);
        library.TiledShadowOnWaterPrefab = CreateDecoPrefab("TiledShadowOnWater");
        // Shadows cast on the water share the material whose colour follows the pool kind.
        library.TiledShadowOnWaterPrefab.GetComponent<SpriteRenderer>().sharedMaterial = effects.ShadowOnWaterMaterial;

        library.FreeDecoPrefab = CreateDecoPrefab("FreeDeco");
        library.FreeDecoShadowPrefab = CreateDecoPrefab("FreeDecoShadow");
        library.FreeDecoShadowPrefab.AddComponent<SpriteShadow>();
        library.FreeDecoWindPrefab = CreateWindDecoPrefab("FreeDecoWind", false);
        library.FreeDecoSoftWindPrefab = CreateWindDecoPrefab("FreeDecoSoftWind", true);

        library.CampfirePrefab = CreateDecoPrefab("Campfire");
        library.BBQPrefab = CreateDecoPrefab("BBQ");
    }

    #endregion

    #region Prefab kinds

    /// <summary>
    /// An item placed as it is: the game view sets the sprite, sorting order and placement of the
    /// SpriteRenderer on the root.
    /// </summary>
    private static GameObject CreateSpritePrefab(string name, string sortingLayerName)
    {
        GameObject prefab = PrefabLibraryBuilder.CreatePrefab(name);
        PrefabLibraryBuilder.AddSpriteRenderer(prefab, name, sortingLayerName);
        return prefab;
    }

    /// <summary>
    /// One water material per kind, shared by all its tiles, so that switching the effects on or
    /// off through "_Enabled" reaches every tile at once.
    /// </summary>
    private static GameObject CreateWaterPrefab(string name, EffectsSO effects)
    {
        GameObject prefab = PrefabLibraryBuilder.CreatePrefab(name);

        Material material = new Material(effects.WaterShader);
        material.name = name;
        material.SetInt("_Enabled", 1);
        prefab.AddComponent<MeshRenderer>().sharedMaterial = material;

        return prefab;
    }

    /// <summary>
    /// The portal controller reads its SpriteRenderers in hierarchy order: the arrow first and left
    /// alone, then the main sprite, then the sprite drawn under the swimmers.
    /// </summary>
    private static GameObject CreatePortalPrefab(string name)
    {
        GameObject prefab = PrefabLibraryBuilder.CreatePrefab(name);
        string itemsLayer = ScriptableObjectsManager.Settings.SwimmerSortingLayer;

        GameObject arrow = PrefabLibraryBuilder.CreateChild(prefab, "Arrow");
        PrefabLibraryBuilder.AddSpriteRenderer(arrow, name + "_Arrow", ScriptableObjectsManager.Settings.OverSwimmerSortingLayer);
        arrow.AddComponent<Animator>();

        PrefabLibraryBuilder.AddSpriteRenderer(PrefabLibraryBuilder.CreateChild(prefab, "Sprite"), name, itemsLayer);
        PrefabLibraryBuilder.AddSpriteRenderer(PrefabLibraryBuilder.CreateChild(prefab, "SpriteUnder"), name + "_Under", itemsLayer);

        PortalControllerSetup setup = prefab.AddComponent<PortalControllerSetup>();
        setup.Arrow = arrow;

        return prefab;
    }

    /// <summary>
    /// Decorations may stand in a pool, whose decorations pop in and out with it.
    /// </summary>
    private static GameObject CreateDecoPrefab(string name)
    {
        GameObject prefab = CreateSpritePrefab(name, ScriptableObjectsManager.Settings.SwimmerSortingLayer);
        prefab.AddComponent<PoolObjectBasePopVisualBehaviour>();
        return prefab;
    }

    /// <summary>
    /// Swaying decorations (plants, parasols) cast a shadow that may sway with them; a soft wind
    /// sways half as much and half as fast.
    /// </summary>
    private static GameObject CreateWindDecoPrefab(string name, bool isSoft)
    {
        GameObject prefab = CreateDecoPrefab(name);
        prefab.AddComponent<SpriteShadow>();
        WindEffect windEffect = prefab.AddComponent<WindEffect>();
        if (isSoft)
        {
            windEffect.Strength = 0.25f;
            windEffect.Speed = 0.5f;
        }
        return prefab;
    }

    #endregion
}
