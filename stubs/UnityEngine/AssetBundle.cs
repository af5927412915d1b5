// Stand-in for Unity's AssetBundle (see README): the bundle file must exist, its art is blank placeholders.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        /// <summary>A Sprite request gives a blank Sprite of that name (the same one each time); other types are not held.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) != typeof(Sprite))
            {
                return null;
            }
            if (!_loaded.TryGetValue(name, out Object asset))
            {
                asset = new Sprite(name);
                _loaded.Add(name, asset);
            }
            return (T)asset;
        }
    }
}
