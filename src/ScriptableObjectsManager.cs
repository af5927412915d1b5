using UnityEngine;

/// <summary>
/// Holds the game's three data assets: the settings, the effect materials and shaders, and the
/// prefab library. They stay null until Load builds them; Main calls Load first thing while the
/// loading scene waits.
/// </summary>
public static class ScriptableObjectsManager
{
    #region Properties

    public static SettingsSO Settings { get; private set; }

    public static EffectsSO Effects { get; private set; }

    public static PrefabLibrarySO PrefabLibrary { get; private set; }

    #endregion

    #region Load

    /// <summary>
    /// Builds each asset that is not loaded yet, so a second call keeps the same objects. The
    /// effects come before the prefabs, whose water and shadow renderers share their materials.
    /// </summary>
    public static void Load()
    {
        if (Settings == null)
        {
            // The field defaults of SettingsSO are the game's settings.
            Settings = ScriptableObject.CreateInstance<SettingsSO>();
            Settings.name = "Settings";
        }

        if (Effects == null)
        {
            Effects = CreateEffects();
        }

        if (!PrefabLibraryBuilder.IsBuilt)
        {
            PrefabLibrary = PrefabLibraryBuilder.Build(Effects);
        }
    }

    /// <summary>
    /// Blank shaders and the materials made from them; the code only sets their colours and
    /// properties and compares them.
    /// </summary>
    private static EffectsSO CreateEffects()
    {
        EffectsSO effects = ScriptableObject.CreateInstance<EffectsSO>();
        effects.name = "Effects";

        effects.WaterShader = Shader.Find("Custom/Water");
        effects.VignetteShader = Shader.Find("Hidden/Vignette");

        effects.FreezeMaterial = CreateMaterial("Freeze", "Custom/Freeze");
        effects.FreezeDisabledMaterial = CreateMaterial("FreezeDisabled", "Custom/Freeze");
        effects.UnderwaterMaterial = CreateMaterial("Underwater", "Custom/Underwater");
        effects.ShadowOnWaterMaterial = CreateMaterial("ShadowOnWater", "Custom/ShadowOnWater");

        return effects;
    }

    private static Material CreateMaterial(string name, string shaderName)
    {
        Material material = new Material(Shader.Find(shaderName));
        material.name = name;
        return material;
    }

    #endregion
}
