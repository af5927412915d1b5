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

        public Shader shader { get; set; }

        /// <summary>The "_Color" property, white when never set.</summary>
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        /// <summary>
        /// Floats stored here cannot be read back, since this stub has no GetFloat, unlike Unity's
        /// Material.
        /// </summary>
        public void SetFloat(string name, float value) => _floats[name] = value;

        public void SetInt(string name, int value) => _ints[name] = value;

        public int GetInt(string name) => _ints.TryGetValue(name, out int value) ? value : 0;

        private void SetColor(string name, Color value) => _colors[name] = value;

        /// <summary>
        /// A color that was never set gives white here; Unity gives the shader's default for that
        /// property.
        /// </summary>
        private Color GetColor(string name) => _colors.TryGetValue(name, out Color value) ? value : Color.white;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Vector4> Vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) => Vectors[name] = value;
    }
}
