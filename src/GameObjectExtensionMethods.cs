using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers on game objects and on the components the game often adjusts.
/// </summary>
public static class GameObjectExtensionMethods
{
    #region GameObject

    /// <summary>
    /// The component of type T on the object (or, if asked, on it or its children); null when there
    /// is none or when the object itself is null.
    /// </summary>
    public static T SafeGetComponent<T>(this GameObject gameObject, bool useGetComponentInChildren = false) where T : Component
    {
        if (gameObject == null)
        {
            return null;
        }

        return useGetComponentInChildren ? gameObject.GetComponentInChildren<T>() : gameObject.GetComponent<T>();
    }

    public static bool HasComponent<T>(this GameObject gameObject) where T : Component
    {
        return gameObject.SafeGetComponent<T>() != null;
    }

    /// <summary>
    /// Destroys every child of the object. Destroy takes effect at the end of the frame, so the
    /// children are still counted until then.
    /// </summary>
    public static void DestroyChildren(this GameObject gameObject)
    {
        foreach (Transform child in gameObject.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

    #endregion

    #region Alpha

    public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    public static float GetAlpha(this SpriteRenderer spriteRenderer)
    {
        return spriteRenderer.color.a;
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    #endregion

    #region Particle emission

    public static void SetEmissionEnablement(this ParticleSystem particleSystem, bool enabled)
    {
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.enabled = enabled;
    }

    public static float GetEmissionRateOverTime(this ParticleSystem particleSystem)
    {
        return particleSystem.emission.rateOverTime.constant;
    }

    public static void SetEmissionRateOverTime(this ParticleSystem particleSystem, float rate)
    {
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.rateOverTime = rate;
    }

    #endregion
}
