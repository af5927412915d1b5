using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensionMethods
{
    /// <summary>
    /// Starts the routine on this behaviour and gives back a Coroutine&lt;T&gt; to yield on
    /// (.coroutine) and to read the last T it yielded (.Value).
    /// </summary>
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour owner, IEnumerator routine)
    {
        return new Coroutine<T>(owner, routine);
    }
}
