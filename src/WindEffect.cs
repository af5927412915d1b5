using UnityEngine;

/// <summary>
/// Wind sway of a sprite, played while the component is enabled; its settings can be copied to
/// another sprite (as a shadow) so both sway alike.
/// </summary>
[DisallowMultipleComponent]
public class WindEffect : MonoBehaviour
{
    [Range(0f, 1f)]
    public float Strength = 0.5f;

    [Range(0f, 5f)]
    public float Speed = 1f;

    public void CopyFrom(WindEffect windEffect)
    {
        Strength = windEffect.Strength;
        Speed = windEffect.Speed;
    }
}
