/*
 * On large screens, this sets the sibling CanvasScaler to match height fully instead of width.
 */
using UnityEngine;
using UnityEngine.UI;

public class LargeScreenCanvasScaler : MonoBehaviour
{
    private void Awake()
    {
	    if (GameDataHelper.IsLargeScreen)
		{
		    var canvasScaler = GetComponent<CanvasScaler>();
		    canvasScaler.matchWidthOrHeight = 1;
		}
    }
}
