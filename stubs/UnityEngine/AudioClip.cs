// Stand-in for Unity's AudioClip (see README): a named clip of some length, no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Stand-in only (Unity clips come from assets): a silent clip of that name and length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }
}
