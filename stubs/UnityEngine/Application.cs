// Stand-in for the Unity engine: Application (folders under EngineHost.DataFolder, scene loads through EngineHost.SceneLoader).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(EngineHost.DataFolder, "persistent")).FullName; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This is a fixed value here. Unity reports the device's actual connection, including
        /// NotReachable when offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                // The part of the culture's English name before its first space is parsed as an
                // enum name, so only English and Turkish are recognized and other names give
                // Unknown. Unity knows many more languages.
                var name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// This only logs the address. Unity opens it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void ExternalCall(string functionName, params object[] args) { Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")"); }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", null);
            EngineHost.QuitRequested = true;
        }

        public static void LoadLevel(string name) { Load(name, false); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, false); }

        public static void LoadLevelAdditive(string name) { Load(name, true); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, true); }

        // As in Unity, the load happens at the end of the frame: the old scene's objects (but those kept by DontDestroyOnLoad) go, then the host's loader builds the level.
        static AsyncOperation Load(string levelName, bool additive)
        {
            var operation = new AsyncOperation();
            Engine.QueueSceneLoad(() =>
            {
                if (!additive) Engine.ClearScene(true);
                if (EngineHost.SceneLoader == null)
                {
                    Debug.Log("Application: no scene loader; level '" + levelName + "' (additive: " + additive + ") not loaded.");
                    operation.Finish();
                    return;
                }
                operation.following = EngineHost.SceneLoader(levelName, additive);
                if (operation.following == null) operation.Finish();
            });
            return operation;
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
        }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { English, Turkish, Unknown }
}
