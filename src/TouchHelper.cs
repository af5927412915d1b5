/*
 * Tells whether the game runs on a touch platform and supplies a usable screen DPI. It also
 * reports whether the current pointer is over no EventSystem UI object; that pointer is the first
 * touch on touch platforms and the mouse elsewhere.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class TouchHelper
{
    public static bool IsTouchScreen
    {
        get
        {
            return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.TizenPlayer || Application.platform == RuntimePlatform.WSAPlayerARM;
        }
    }
    public static float GetDPI()
    {
        // Screen.dpi is 0 when Unity cannot determine it, so e.g. 0 falls back to 96.
        float dpi = Screen.dpi;
        // setting it to 96 dpi if not defined or outside a resonable range
        if (dpi < 25f || dpi > 9999f)
        {
            // as defined by MS windows : https://msdn.microsoft.com/en-us/library/dn469266.aspx
            dpi = 96f;
        }
        return dpi;
    }
    public static bool IsTouchOnMultitouchableLayer
    {
        get
        {
            // Only the first touch is checked, and with no touches this is false. An EventSystem
            // must exist in the scene.
            if (Input.touchCount > 0)
            {
                Touch t = Input.touches[0];
                return !EventSystem.current.IsPointerOverGameObject(t.fingerId);
            }
            return false;
        }
    }

    public static bool IsMouseOverMultitouchableLayer
    {
        get
        {
            // fingerId Constantly Mouse Pointer ID for standalone/editor and Mouse simulation on mobile platform.
            return !EventSystem.current.IsPointerOverGameObject(-1);
        }
    }
    public static bool IsOnMultitouchableLayer
    {
        get
        {
            if (IsTouchScreen)
            {
                return IsTouchOnMultitouchableLayer;
            }
            else
            {
                return IsMouseOverMultitouchableLayer;
            }
        }
    }
}
