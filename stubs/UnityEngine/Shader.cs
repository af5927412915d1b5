// Stand-in for Unity's Shader (see README): a named data holder; every shader counts as supported.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>Stand-in only (Unity shaders come from assets): a shader of that name.</summary>
        public Shader(string name)
        {
            this.name = name;
        }

        public bool isSupported => true;

        public static Shader Find(string name) => new Shader(name);

        /// <summary>Nothing to compile here.</summary>
        public static void WarmupAllShaders()
        {
        }
    }
}
