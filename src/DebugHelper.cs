using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The game's logging, over Debug.
/// </summary>
public static class DebugHelper
{
    /// <summary>
    /// Logs a message. Highlighted messages (saves, resets) are set in bold, as Unity's console
    /// rich text shows them.
    /// </summary>
    public static void Log(object message, bool highlight = false, Object context = null)
    {
        Debug.Log(highlight ? "<b>" + message + "</b>" : message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }
}
