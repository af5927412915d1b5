using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that also keeps the last value of type T that its routine yielded, so a caller can
/// wait on it and then read a result. Start it with this.StartCoroutine&lt;T&gt;(routine).
/// </summary>
public class Coroutine<T>
{
    /// <summary>
    /// The running coroutine, to yield on.
    /// </summary>
    public UnityEngine.Coroutine coroutine;

    /// <summary>
    /// The last T yielded by the routine (default until it yields one).
    /// </summary>
    public T Value { get; private set; }

    public Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        coroutine = owner.StartCoroutine(Run(routine));
    }

    /// <summary>
    /// Passes every yield on to the engine, except the T values: those are kept and waited as one
    /// frame, as Unity waits on any object it does not know.
    /// </summary>
    private IEnumerator Run(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
            object current = routine.Current;
            if (current is T)
            {
                Value = (T)current;
                yield return null;
            }
            else
            {
                yield return current;
            }
        }
    }
}
