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
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get; private set; } = "";
        public static bool isLoadingLevel { get; private set; }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                var name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }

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

        static AsyncOperation Load(string levelName, bool additive)
        {
            if (!additive)
            {
                Engine.ClearScene(true);
                loadedLevelName = levelName;
                Time.LevelLoaded();
            }
            if (EngineHost.SceneLoader == null)
            {
                Debug.Log("Application: no scene loader; level '" + levelName + "' (additive: " + additive + ") not loaded.");
                return new AsyncOperation(true);
            }
            isLoadingLevel = true;
            try { return EngineHost.SceneLoader(levelName, additive) ?? new AsyncOperation(true); }
            finally { isLoadingLevel = false; }
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            targetFrameRate = -1;
        }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { English, Turkish, Unknown }
}
