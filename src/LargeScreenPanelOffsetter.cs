/*
 * Exposes two per-axis inspector flags, with X enabled and Y disabled by default.
 */
using UnityEngine;

public class LargeScreenPanelOffsetter : MonoBehaviour
{
	public bool OffsetX = true;
	public bool OffsetY = false;

	private void Awake()
	{
	}
}
