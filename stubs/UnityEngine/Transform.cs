// Stand-in for Unity's Transform (see README): position, rotation and scale, local and world, in a parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;
        private Transform _parent;

        internal readonly List<Transform> Children = new List<Transform>();

        protected Transform()
        {
        }

        #region Local values

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        #endregion

        #region World values

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPointInternal(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPointInternal(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>World scale, ignoring the skew that rotated parents would add.</summary>
        internal Vector3 LossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale);

        /// <summary>Local point to world point through every ancestor's scale, rotation and position.</summary>
        internal Vector3 TransformPointInternal(Vector3 point)
        {
            Vector3 inParent = _localRotation * Vector3.Scale(_localScale, point) + _localPosition;
            return _parent == null ? inParent : _parent.TransformPointInternal(inParent);
        }

        internal Vector3 InverseTransformPointInternal(Vector3 point)
        {
            Vector3 inParent = _parent == null ? point : _parent.InverseTransformPointInternal(point);
            return Vector3.InverseScale(Quaternion.Inverse(_localRotation) * (inParent - _localPosition), _localScale);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        #endregion

        #region Hierarchy

        public Transform parent => _parent;

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        /// <summary>Over a copy of the children, so the loop may reparent or destroy them.</summary>
        public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Moves under the new parent (last child), keeping the world position, rotation and scale when asked.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale;
            DetachFromParent();
            _parent = parent;
            if (parent != null)
            {
                parent.Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                _localScale = parent == null ? worldScale : Vector3.InverseScale(worldScale, parent.LossyScale);
            }
            // Only the change in active state is passed on. Unity also sends
            // OnTransformParentChanged and OnTransformChildrenChanged, and this method sends
            // neither.
            gameObject.OnHierarchyActiveChanged(wasActive);
        }

        /// <summary>Links under the parent keeping the local values, without any message (used by Instantiate).</summary>
        internal void SetParentSilently(Transform parent)
        {
            DetachFromParent();
            _parent = parent;
            parent.Children.Add(this);
        }

        internal void DetachFromParent()
        {
            if (!(_parent is null))
            {
                _parent.Children.Remove(this);
                _parent = null;
            }
        }

        /// <summary>Places this (new) transform where the old one was: same values, parent and children.</summary>
        internal virtual void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (!(_parent is null))
            {
                _parent.Children[_parent.Children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.Children)
            {
                child._parent = this;
                Children.Add(child);
            }
            old.Children.Clear();
            old._parent = null;
            old.IsDestroyed = true;
        }

        /// <summary>Copies the local values (used by Instantiate).</summary>
        internal virtual void CopyLocalValuesFrom(Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localScale = source._localScale;
        }

        #endregion
    }
}
