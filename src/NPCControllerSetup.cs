/*
 * Character setup component that also holds a default threat level.
 */
using UnityEngine;

public class NPCControllerSetup : CharacterBaseControllerSetup
{
    [SerializeField]
    public int ThreatLevelByDefault;
}
