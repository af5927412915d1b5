// Stand-in for Unity's Component (see README): something attached to a GameObject; the engine's message hooks live here.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject GameObjectField;

        /// <summary>Awake has run (or, for components without messages, the object has been active once).</summary>
        internal bool Awakened;

        public GameObject gameObject => GameObjectField;

        public Transform transform => GameObjectField.transform;

        public string tag => GameObjectField.tag;

        internal override string GetName() => GameObjectField.name;

        internal override void SetName(string value) => GameObjectField.name = value;

        public T GetComponent<T>() => GameObjectField.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GameObjectField.GetComponentsInChildren<T>(includeInactive);

        #region Engine hooks

        /// <summary>The object is active in the hierarchy for the first time since this component was added.</summary>
        internal virtual void EngineAwake()
        {
            Awakened = true;
        }

        /// <summary>The object is (again) active in the hierarchy.</summary>
        internal virtual void EngineEnable()
        {
        }

        /// <summary>The object stops being active in the hierarchy, or is about to be destroyed.</summary>
        internal virtual void EngineDisable()
        {
        }

        /// <summary>The component is being destroyed (it is still attached).</summary>
        internal virtual void EngineDestroy()
        {
        }

        /// <summary>DestroyImmediate on a single component.</summary>
        internal void DestroyComponent()
        {
            EngineDisable();
            EngineDestroy();
            GameObjectField.Components.Remove(this);
            IsDestroyed = true;
            if (this is MonoBehaviour behaviour)
            {
                MonoBehaviour.Unregister(behaviour);
            }
        }

        #endregion
    }
}
