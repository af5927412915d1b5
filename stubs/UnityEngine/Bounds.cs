// Stand-in for Unity's Bounds (see README): an axis-aligned box given by centre and size.
namespace UnityEngine
{
    public struct Bounds
    {
        /// <summary>Only the size is kept: nothing reads the centre.</summary>
        public Bounds(Vector3 center, Vector3 size)
        {
            this.size = size;
        }

        public Vector3 size { get; set; }
    }
}
