// Stand-in for the Unity engine (UnityEngine.Application): not the engine; enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath;

        /// <summary>Stub-only: every URL given to OpenURL.</summary>
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>Stub-only: set by Quit.</summary>
        public static bool quitRequested;

        /// <summary>
        /// These four values are fixed: always playing, never in the editor, one bundle identifier,
        /// and always reachable over a local network.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string bundleIdentifier { get { return "com.example.policecar"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Settable (stub-only setter); default from PERSISTENT_DATA_PATH, else ./save.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : env;
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.Out.WriteLine("[OpenURL] " + url);
        }

        /// <summary>
        /// Only the flag is set; nothing shuts down.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        internal static void Reset()
        {
            openedUrls.Clear();
            quitRequested = false;
        }
    }
}
