using UnityEngine;

/// <summary>
/// Inspector defaults of a swimmer prefab: the number of turns it waits before moving.
/// </summary>
public class CharacterBaseControllerSetup : MonoBehaviour
{
    [SerializeField]
    public int SkipXTurnsByDefault;
}
