// Host hooks of the UnityEngine stand-in (not a Unity type, see README): runs frames the way Unity's player loop would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Simulated seconds per frame (unscaled).</summary>
        public static float FrameStep = 1f / 60f;

        public static int FrameCount { get; private set; }

        /// <summary>Raised every frame after the Updates and coroutines: tweens and audio fades advance here.</summary>
        public static event Action Updating;

        /// <summary>Raised at the very end of a frame, after the destroys: one-frame input is cleared here.</summary>
        public static event Action FrameEnded;

        /// <summary>Application.Quit sets it; the host loop stops.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// One frame: time advances; Start for behaviours not started yet; Update; coroutines; Updating;
        /// end-of-frame coroutines; pending destroys; FrameEnded.
        /// </summary>
        public static void RunFrame()
        {
            FrameCount++;
            Time.Advance(FrameStep);

            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour behaviour in MonoBehaviour.All())
                {
                    if (!behaviour.Started && behaviour.Awakened && behaviour.isActiveAndEnabled)
                    {
                        startedAny = true;
                        behaviour.SendStart();
                    }
                }
            }

            foreach (MonoBehaviour behaviour in MonoBehaviour.All())
            {
                if (behaviour.Started && behaviour.isActiveAndEnabled)
                {
                    behaviour.SendMessageByName("Update");
                }
            }

            Coroutine.ResumeWaiting();
            Updating?.Invoke();
            Coroutine.ResumeEndOfFrame();
            Object.ProcessPendingDestroys();
            FrameEnded?.Invoke();
        }

        /// <summary>What Application.Quit does: OnApplicationQuit goes to every active behaviour, then PlayerPrefs are written.</summary>
        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour behaviour in MonoBehaviour.All())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.SendMessageByName("OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        /// <summary>Runs frames until that much unscaled simulated time has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Live root objects, in creation order.</summary>
        public static IEnumerable<GameObject> RootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in GameObject.AllGameObjects())
            {
                if (go.transform.parent is null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        /// <summary>DontDestroyOnLoad was called on the object or one of its ancestors.</summary>
        public static bool IsKeptOnLoad(GameObject go)
        {
            for (Transform t = go.transform; !(t is null); t = t.parent)
            {
                if (t.gameObject.KeptOnLoad)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>For tests: destroys every object at once, drops the coroutines and puts time back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject root in RootGameObjects())
            {
                Object.DestroyImmediate(root);
            }
            Object.ClearPendingDestroys();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Coroutine.Clear();
            Time.Reset();
            FrameCount = 0;
            QuitRequested = false;
        }
    }
}
