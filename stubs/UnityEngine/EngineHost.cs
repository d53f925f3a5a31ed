// Stand-in for the Unity engine: the host's handle on the engine (not Unity's API): folders, scene loader and the frame loop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string dataFolder;

        // Root folder: the PlayerPrefs file, persistentDataPath (= DataFolder/persistent), Resources (= DataFolder/Resources unless ResourcesFolder is set).
        public static string DataFolder
        {
            get { return dataFolder ?? (dataFolder = Environment.GetEnvironmentVariable("ENGINE_DATA") ?? Path.Combine(Path.GetTempPath(), "UnityEngineStandIn")); }
            set { dataFolder = value; PlayerPrefs.Reload(); }
        }

        public static string ResourcesFolder { get; set; }

        // (levelName, additive) -> operation; when null, a load is logged and a done operation returned.
        public static Func<string, bool, AsyncOperation> SceneLoader { get; set; }

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // One frame: Start of new behaviours, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, the destroy queue.
        public static void Step(float deltaTime = 1f / 60f) { Engine.Step(deltaTime); }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Engine.Step(deltaTime);
        }

        public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Engine.Step(deltaTime);
            }
            return done();
        }

        // Puts an object (a prefab, a texture...) where Resources.Load finds it; a GameObject leaves the scene and serves as a prefab.
        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

        // The application goes to the background (true) or comes back (false): OnApplicationPause and OnApplicationFocus go to every behaviour.
        public static void SetPaused(bool paused)
        {
            Engine.SendToAll("OnApplicationPause", paused);
            Engine.SendToAll("OnApplicationFocus", !paused);
        }

        // Names a layer, as the project's settings would (LayerMask.NameToLayer answers it).
        public static void SetLayerName(int layer, string name) { LayerMask.SetName(layer, name); }

        // Destroys every object, clears time, Invoke and coroutines; PlayerPrefs reloads from its file.
        public static void Reset()
        {
            Engine.Reset();
            Resources.Clear();
            Application.Reset();
            QuitRequested = false;
            PlayerPrefs.Reload();
        }
    }
}
