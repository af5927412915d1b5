// Stand-in for Unity's Material and MaterialPropertyBlock (see README): they keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, int> _ints = new Dictionary<string, int>();
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
            _ints = new Dictionary<string, int>(source._ints);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Shader shader { get; set; }

        /// <summary>The "_Color" property, white when never set.</summary>
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetInt(string name, int value) => _ints[name] = value;

        public int GetInt(string name) => _ints.TryGetValue(name, out int value) ? value : 0;

        public void SetColor(string name, Color value) => _colors[name] = value;

        public Color GetColor(string name) => _colors.TryGetValue(name, out Color value) ? value : Color.white;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Vector4> Vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) => Vectors[name] = value;

        public Vector4 GetVector(string name) => Vectors.TryGetValue(name, out Vector4 value) ? value : default(Vector4);
    }
}
