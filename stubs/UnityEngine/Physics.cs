// Stand-in for Unity's Physics, Ray, RaycastHit, Collider and BoxCollider (see README): rays against the boxes of active box colliders.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // The direction is kept as given, whereas Unity's Ray normalizes it. So with a longer
            // direction, the distances that Intersect returns and that Raycast compares with
            // maxDistance count lengths of the direction, not world units. For example, with
            // direction (0, 0, 2) and a box face 4 units ahead, t = 4 / 2 = 2.
            this.direction = direction;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        /// <summary>Distance along the ray to where it enters this collider, or -1 when it misses.</summary>
        internal virtual float Intersect(Ray ray) => -1f;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _size = new Vector3(1f, 1f, 1f);

        /// <summary>Slab test against the box centred on the object in world space (scaled by the hierarchy, rotation ignored).</summary>
        internal override float Intersect(Ray ray)
        {
            Vector3 scale = new Vector3(1f, 1f, 1f);
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
            }
            Vector3 position = transform.position;
            float[] centers = { position.x, position.y, position.z };
            float[] halves = { System.Math.Abs(_size.x * scale.x) / 2f, System.Math.Abs(_size.y * scale.y) / 2f, System.Math.Abs(_size.z * scale.z) / 2f };
            float[] origins = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] directions = { ray.direction.x, ray.direction.y, ray.direction.z };

            // Because enter starts at 0, a ray whose origin is already inside the box hits it at
            // distance 0. Unity's raycasts do not detect colliders that contain the ray's origin.
            float enter = 0f;
            float exit = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float min = centers[axis] - halves[axis];
                float max = centers[axis] + halves[axis];
                if (directions[axis] == 0f)
                {
                    if (origins[axis] < min || origins[axis] > max)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (min - origins[axis]) / directions[axis];
                float t2 = (max - origins[axis]) / directions[axis];
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
                if (enter > exit)
                {
                    return -1f;
                }
            }
            return enter;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        /// <summary>The nearest active collider that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (GameObject root in Engine.RootGameObjects())
            {
                foreach (Collider collider in root.GetComponentsInChildren<Collider>())
                {
                    if (!collider.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    float distance = collider.Intersect(ray);
                    if (distance >= 0f && distance <= maxDistance && distance < best)
                    {
                        best = distance;
                        hitInfo.collider = collider;
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }
}
