using UnityEngine;

/// <summary>
/// Small numeric helpers.
/// </summary>
public static class DataHelper
{
    /// <summary>
    /// Maps value linearly from [inMin, inMax] to [outMin, outMax], without clamping.
    /// Example: Map(0.5, 0, 1, 0.8, 0) gives 0.4.
    /// </summary>
    public static float Map(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
    }

    /// <summary>
    /// -1 or 1, at random.
    /// </summary>
    public static int RandomSign
    {
        get
        {
            return Random.Range(0, 2) == 0 ? -1 : 1;
        }
    }
}
