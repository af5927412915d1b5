// Stand-in for Unity's Object (see README): names, Unity's "destroyed equals null", Instantiate and Destroy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";

        /// <summary>Set once the object is destroyed; from then on it compares equal to null.</summary>
        internal bool IsDestroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() => _name;

        internal virtual void SetName(string value) => _name = value;

        #region Equality

        public static bool operator ==(Object x, Object y)
        {
            if (x is null && y is null)
            {
                return true;
            }
            if (y is null)
            {
                return x.IsDestroyed;
            }
            if (x is null)
            {
                return y.IsDestroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists == null);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => IsDestroyed ? "null" : name + " (" + GetType().FullName + ")";

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)ObjectCloner.Clone(original, null, false, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)ObjectCloner.Clone(original, parent, true, worldPositionStays);

        #endregion

        #region Destroy

        private static readonly List<Object> _pendingDestroys = new List<Object>();

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children, a component off its object).</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.IsDestroyed && !_pendingDestroys.Contains(obj))
            {
                _pendingDestroys.Add(obj);
            }
        }

        /// <summary>Destroys the object at once: OnDisable then OnDestroy on the behaviours concerned.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.IsDestroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    go.DestroyHierarchy();
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    component.DestroyComponent();
                    break;
                default:
                    obj.IsDestroyed = true;
                    break;
            }
        }

        /// <summary>Called by Engine at the end of each frame.</summary>
        internal static void ProcessPendingDestroys()
        {
            while (_pendingDestroys.Count > 0)
            {
                Object obj = _pendingDestroys[0];
                _pendingDestroys.RemoveAt(0);
                DestroyImmediate(obj);
            }
        }

        internal static void ClearPendingDestroys() => _pendingDestroys.Clear();

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object is marked as well here; Unity keeps only root objects across loads
            // and logs a warning for the others.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.KeptOnLoad = true;
            }
        }

        #endregion
    }
}
