/*
 * Inspector values for a portal: its arrow object and dimmed arrow alpha.
 */
using UnityEngine;

public class PortalControllerSetup : MonoBehaviour
{
    public GameObject Arrow;
    [Range(0.0f, 1.0f)]
    public float ArrowAlphaWhenDisabled = 0.25f;
}
