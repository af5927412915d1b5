// Stand-in for Unity's MonoBehaviour (see README): game scripts; their messages are found by name and the engine runs them and their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Game scripts get their messages (Awake, Start, OnEnable, OnDisable, OnDestroy) by
    /// reflection: FindMessage looks for a parameterless method of that name on the script's type
    /// and its bases below MonoBehaviour, and caches the answer per type and name, misses included.
    /// An exception thrown by a message is logged and not passed on.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Every live MonoBehaviour, in creation order.</summary>
        private static readonly List<MonoBehaviour> _all = new List<MonoBehaviour>();

        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool Started;

        #region Coroutines

        /// <summary>Runs the routine at once up to its first yield; refused (null) when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        #endregion

        #region Messages

        internal static void Register(MonoBehaviour behaviour) => _all.Add(behaviour);

        internal static void Unregister(MonoBehaviour behaviour) => _all.Remove(behaviour);

        internal static MonoBehaviour[] All() => _all.ToArray();

        internal override void EngineAwake()
        {
            if (!Awakened)
            {
                Awakened = true;
                SendMessageByName("Awake");
            }
        }

        internal override void EngineDisable()
        {
            base.EngineDisable();
            Coroutine.StopAll(this);
        }

        internal override void EngineDestroy()
        {
            Coroutine.StopAll(this);
            if (Awakened)
            {
                SendMessageByName("OnDestroy");
            }
        }

        internal override void OnEnableMessage() => SendMessageByName("OnEnable");

        internal override void OnDisableMessage() => SendMessageByName("OnDisable");

        /// <summary>Start once; an IEnumerator Start runs as a coroutine.</summary>
        internal void SendStart()
        {
            Started = true;
            MethodInfo method = FindMessage(GetType(), "Start");
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(this, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Calls the parameterless method of that name (any access, base classes included); an exception is logged.</summary>
        internal void SendMessageByName(string name)
        {
            MethodInfo method = FindMessage(GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == 0 && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            _messages[(type, name)] = found;
            return found;
        }

        #endregion
    }
}
