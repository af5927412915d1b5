// Stand-in for Unity's GameObject (see README): components, tag, active state, the object registry and the searches over it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject, in creation order.</summary>
        private static readonly List<GameObject> _all = new List<GameObject>();

        /// <summary>The Transform (or RectTransform) always comes first.</summary>
        internal readonly List<Component> Components = new List<Component>();

        private bool _activeSelf = true;

        internal bool KeptOnLoad;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, typeof(Transform))
        {
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            _all.Add(this);
            Attach((Component)Activator.CreateInstance(transformType, true));
        }

        #region Properties

        public GameObject gameObject => this;

        public Transform transform => (Transform)Components[0];

        /// <summary>
        /// Any string is accepted here, unlike Unity, which rejects a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject go = this; go != null; go = go.transform.parent?.gameObject)
                {
                    if (!go._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the types named by RequireComponent first; a RectTransform takes the place of the Transform.
        /// Awake and OnEnable run at once when the object is active in the hierarchy.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                if (require.RequiredType != null && GetComponent(require.RequiredType) == null)
                {
                    AddComponent(require.RequiredType);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(transform))
                {
                    Transform replacement = (Transform)Activator.CreateInstance(componentType, true);
                    replacement.GameObjectField = this;
                    replacement.TakeOver(transform);
                    Components[0] = replacement;
                }
                return transform;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (activeInHierarchy)
            {
                component.EngineAwake();
                if (!component.IsDestroyed && activeInHierarchy)
                {
                    component.EngineEnable();
                }
            }
            return component;
        }

        /// <summary>Links a new component without any message.</summary>
        internal void Attach(Component component)
        {
            component.GameObjectField = this;
            Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.Register(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component component in Components)
            {
                if (component is T found)
                {
                    results.Add(found);
                }
            }
        }

        /// <summary>Depth first from this object; inactive objects are skipped unless asked for.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in Hierarchy())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> results = new List<T>();
            foreach (GameObject go in Hierarchy())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.Components)
                {
                    if (component is T found)
                    {
                        results.Add(found);
                    }
                }
            }
            return results.ToArray();
        }

        #endregion

        #region Activation

        /// <summary>OnEnable (and Awake the first time) or OnDisable on the objects whose state in the hierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            OnHierarchyActiveChanged(wasActive);
        }

        /// <summary>Sets activeSelf without any message (used by Instantiate before the clone is complete).</summary>
        internal void SetActiveSilently(bool value) => _activeSelf = value;

        /// <summary>Sends the messages when activeInHierarchy differs from what it was.</summary>
        internal void OnHierarchyActiveChanged(bool wasActive)
        {
            bool isActive = activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }
            if (isActive)
            {
                Activate(this);
            }
            else
            {
                Deactivate(this);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component component in go.Components.ToArray())
            {
                if (component.IsDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                component.EngineAwake();
                if (!component.IsDestroyed && go.activeInHierarchy)
                {
                    component.EngineEnable();
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                if (!child.IsDestroyed && child.gameObject._activeSelf && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component component in go.Components.ToArray())
            {
                component.EngineDisable();
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        #endregion

        #region Destruction

        internal void DestroyHierarchy()
        {
            List<GameObject> objects = new List<GameObject>(Hierarchy());
            foreach (GameObject go in objects)
            {
                foreach (Component component in go.Components.ToArray())
                {
                    component.EngineDisable();
                }
            }
            foreach (GameObject go in objects)
            {
                foreach (Component component in go.Components.ToArray())
                {
                    if (!component.IsDestroyed)
                    {
                        component.EngineDestroy();
                    }
                }
            }
            transform.DetachFromParent();
            foreach (GameObject go in objects)
            {
                foreach (Component component in go.Components)
                {
                    component.IsDestroyed = true;
                    if (component is MonoBehaviour behaviour)
                    {
                        MonoBehaviour.Unregister(behaviour);
                    }
                }
                go.IsDestroyed = true;
                _all.Remove(go);
            }
        }

        #endregion

        #region Searches

        /// <summary>This object then its descendants, depth first.</summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Hierarchy())
                {
                    yield return go;
                }
            }
        }

        internal static List<GameObject> AllGameObjects() => new List<GameObject>(_all);

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // Only the name is compared, so a path such as "Parent/Child" finds nothing here,
            // unlike Unity's GameObject.Find, which also accepts such paths.
            foreach (GameObject go in _all)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first active object with that tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException.
            foreach (GameObject go in _all)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        #endregion
    }
}
