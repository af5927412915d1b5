// Stand-in for Unity's Behaviour (see README): a component that can be enabled; MonoBehaviour sends OnEnable/OnDisable.
namespace UnityEngine
{
    /// <summary>
    /// Each OnEnable is paired with at most one OnDisable, tracked by EnableSent. Enabling before
    /// Awake or while the object is inactive sends nothing; EngineEnable sends it later.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool EnabledField = true;

        /// <summary>OnEnable has been sent and OnDisable not yet.</summary>
        internal bool EnableSent;

        public bool enabled
        {
            get => EnabledField;
            set
            {
                if (EnabledField == value)
                {
                    return;
                }
                EnabledField = value;
                if (value)
                {
                    if (Awakened && gameObject.activeInHierarchy)
                    {
                        SendEnable();
                    }
                }
                else
                {
                    SendDisable();
                }
            }
        }

        public bool isActiveAndEnabled => EnabledField && !IsDestroyed && gameObject.activeInHierarchy;

        internal override void EngineEnable() => SendEnable();

        internal override void EngineDisable() => SendDisable();

        private void SendEnable()
        {
            if (EnabledField && !EnableSent)
            {
                EnableSent = true;
                OnEnableMessage();
            }
        }

        private void SendDisable()
        {
            if (EnableSent)
            {
                EnableSent = false;
                OnDisableMessage();
            }
        }

        internal virtual void OnEnableMessage()
        {
        }

        internal virtual void OnDisableMessage()
        {
        }
    }
}
