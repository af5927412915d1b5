/*
 * Asset grouping the inspector-assigned textures, materials and shaders for the freeze, water and
 * vignette effects, with no logic of its own.
 */
using UnityEngine;

[System.Serializable]
public class EffectsSO : ScriptableObject
{
    // Freeze
    [Header("Freeze")]
    public Texture2D FrozenTexture;
    public Material FreezeMaterial;
    public Material FreezeDisabledMaterial;

    // Underwater
    [Header("Water")]
    public Shader WaterShader;
    public Material UnderwaterMaterial;
    public Material ShadowOnWaterMaterial;

    // Vignette
    [Header("Vignette")]
    public Shader VignetteShader;
}
