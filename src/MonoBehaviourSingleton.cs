using UnityEngine;

/// <summary>
/// A behaviour with one registered instance: the first one to wake up. Instance stays null until
/// then, and later ones are not registered.
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
        }
    }
}
