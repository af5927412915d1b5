// Stand-in for Unity's Application (see README): a Linux player whose data folders are real folders on disk.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Answers as a fixed Linux desktop player with version "1.0", whatever Unity's build and
    /// player settings would give, and its data folders are real folders found or created on disk.
    /// </summary>
    public static class Application
    {
        private static string _streamingAssetsPath;

        public static bool isMobilePlatform => false;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string version => "1.0";

        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the temp folder; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "SwimmerGame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The repository's StreamingAssets folder (see FindStreamingAssets).</summary>
        public static string streamingAssetsPath
        {
            get
            {
                if (_streamingAssetsPath == null)
                {
                    _streamingAssetsPath = FindStreamingAssets();
                }
                return _streamingAssetsPath;
            }
        }

        /// <summary>
        /// Only logs the URL, where Unity would hand it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>Walks up from the program's folder, then from the working folder; a folder beside Game.slnx wins.</summary>
        private static string FindStreamingAssets()
        {
            string fallback = null;
            foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "StreamingAssets");
                    if (Directory.Exists(candidate))
                    {
                        if (File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
                        {
                            return candidate;
                        }
                        fallback ??= candidate;
                    }
                }
            }
            return fallback ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        TizenPlayer = 23,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32
    }
}
