// Stand-in for Unity's Sprite (see README): blank art, one world unit square at 100 pixels per unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>Stand-in only (Unity sprites come from assets): a blank sprite of that name.</summary>
        public Sprite(string name)
        {
            this.name = name;
        }

        public float pixelsPerUnit => 100f;

        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
    }
}
