// Stand-in for Unity's SceneManager and Scene (see README): scenes are builders the host registers; a load swaps the root objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<(string Name, AsyncOperation Operation)> _pending = new List<(string, AsyncOperation)>();
        private static Scene _active;

        /// <summary>
        /// Host-only, not a Unity member: registers the code that builds a scene's objects under that
        /// scene name.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _builders[name] = build;
        }

        public static Scene GetActiveScene() => _active;

        /// <summary>The scene replaces the current one at the end of this frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Queue(sceneName);
        }

        /// <summary>Reaches progress 0.9 at the end of this frame; the scene replaces the current one at the end of the first frame where allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(sceneName);
        }

        internal static void Reset()
        {
            _pending.Clear();
            _active = default;
        }

        private static AsyncOperation Queue(string sceneName)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered by the host.");
                return null;
            }

            var operation = new AsyncOperation();
            _pending.Add((sceneName, operation));
            // Re-subscribed on every load so that an engine reset cannot leave a load stuck.
            Engine.FrameEnded -= OnFrameEnded;
            Engine.FrameEnded += OnFrameEnded;
            return operation;
        }

        private static void OnFrameEnded()
        {
            while (_pending.Count > 0)
            {
                (string name, AsyncOperation operation) = _pending[0];
                operation.progress = 0.9f;
                if (!operation.allowSceneActivation)
                {
                    // Later loads wait behind this one, as in Unity.
                    return;
                }
                _pending.RemoveAt(0);
                Load(name);
                operation.SetDone();
            }
        }

        private static void Load(string name)
        {
            foreach (GameObject root in Engine.RootGameObjects().ToList())
            {
                if (root != null && !Engine.IsKeptOnLoad(root))
                {
                    Object.DestroyImmediate(root);
                }
            }
            _active = new Scene(name);
            _builders[name]();
        }
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }
}
