// Stand-in for Unity's Renderer, SpriteRenderer and MeshRenderer (see README): nothing is drawn, the settings are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private static readonly List<string> _sortingLayers = new List<string> { "Default" };

        [SerializeField] private Material _sharedMaterial;
        [SerializeField] private int _sortingOrder;
        [SerializeField] private int _sortingLayerID;

        /// <summary>Not serialized, as in Unity: a clone starts with an empty block of its own.</summary>
        private readonly MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set => _sharedMaterial = value;
        }

        public int sortingOrder
        {
            get => _sortingOrder;
            set => _sortingOrder = value;
        }

        /// <summary>Layer ids are handed out by name in the order the names are first met ("Default" is 0).</summary>
        public int sortingLayerID
        {
            get => _sortingLayerID;
            set => _sortingLayerID = value;
        }

        public string sortingLayerName
        {
            get => _sortingLayerID >= 0 && _sortingLayerID < _sortingLayers.Count ? _sortingLayers[_sortingLayerID] : "";
            set
            {
                // An unknown name is added as a new layer instead of being refused. In Unity, the
                // sorting layers are only those defined in the project's Tags and Layers settings.
                int id = _sortingLayers.IndexOf(value);
                if (id < 0)
                {
                    id = _sortingLayers.Count;
                    _sortingLayers.Add(value);
                }
                _sortingLayerID = id;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            CopyBlock(properties, _propertyBlock);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            CopyBlock(_propertyBlock, dest);
        }

        private static void CopyBlock(MaterialPropertyBlock from, MaterialPropertyBlock to)
        {
            to.Vectors.Clear();
            foreach (KeyValuePair<string, Vector4> pair in from.Vectors)
            {
                to.Vectors.Add(pair.Key, pair.Value);
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _flipX;
        [SerializeField] private bool _flipY;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        public bool flipX
        {
            get => _flipX;
            set => _flipX = value;
        }

        public bool flipY
        {
            get => _flipY;
            set => _flipY = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
