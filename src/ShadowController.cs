using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the shadows of the level's sprites up to date: every registered SpriteShadow is updated
/// each frame with the same strength, offset and angle.
/// </summary>
[DisallowMultipleComponent]
public class ShadowController : MonoBehaviour
{
    [Range(0f, 1f)]
    public float ShadowStrength = 0.1f;

    [Range(0f, 0.3f)]
    public float ShadowOffset = 0.1f;

    [Range(-180f, 180f)]
    public float ShadowAngle = -45f;

    private readonly List<SpriteShadow> _shadows = new List<SpriteShadow>();

    private void Update()
    {
        foreach (var shadow in _shadows)
        {
            shadow.UpdateShadow(ShadowStrength, ShadowOffset, ShadowAngle);
        }
    }

    public void RegisterShadow(SpriteShadow shadow)
    {
        _shadows.Add(shadow);
    }

    public void UnregisterShadow(SpriteShadow shadow)
    {
        _shadows.Remove(shadow);
    }
}
