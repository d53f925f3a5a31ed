// Stand-in for the Unity engine: Resources, loading from a folder (EngineHost.ResourcesFolder, else DataFolder/Resources).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
        static readonly string[] soundExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Folder { get { return EngineHost.ResourcesFolder ?? Path.Combine(EngineHost.DataFolder, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            var directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(directory)) return null;
            foreach (var file in Directory.GetFiles(directory))
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path) || file.EndsWith(".meta")) continue;
                asset = LoadFile(file, systemTypeInstance);
                if ((object)asset != null) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), asset => (T)asset); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            foreach (var pair in registered)
                if ((pair.Key == path || pair.Key.StartsWith(path.TrimEnd('/') + "/")) && systemTypeInstance.IsInstanceOfType(pair.Value)) found.Add(pair.Value);
            var directory = Path.Combine(Folder, path);
            if (Directory.Exists(directory))
                foreach (var file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta")) continue;
                    var asset = LoadFile(file, systemTypeInstance);
                    if ((object)asset != null) found.Add(asset);
                }
            return found.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, Object>>(loaded))
                if ((object)pair.Value == assetToUnload) loaded.Remove(pair.Key);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

        // The asset a file gives for the type asked: text files give TextAssets, the rest blank placeholders of the kind.
        static Object LoadFile(string file, Type type)
        {
            // The cache key holds the requested type as well as the file, so loading one file as
            // Object and again as TextAsset gives two separate objects, while Unity hands back the
            // same object for one asset.
            var key = file + "|" + type.FullName;
            Object asset;
            if (loaded.TryGetValue(key, out asset)) return asset;
            var extension = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileNameWithoutExtension(file);
            var kind = type;
            if (type == typeof(Object))
                kind = Array.IndexOf(textExtensions, extension) >= 0 ? typeof(TextAsset)
                    : Array.IndexOf(imageExtensions, extension) >= 0 ? typeof(Texture2D)
                    : Array.IndexOf(soundExtensions, extension) >= 0 ? typeof(AudioClip)
                    : typeof(GameObject);
            if (kind == typeof(TextAsset)) asset = Array.IndexOf(textExtensions, extension) >= 0 ? new TextAsset(File.ReadAllBytes(file)) : null;
            else if (kind == typeof(GameObject)) asset = new GameObject(name, true);
            else if (typeof(Component).IsAssignableFrom(kind)) asset = new GameObject(name, true).AddComponent(kind);
            else if (typeof(Texture2D).IsAssignableFrom(kind)) asset = Texture2D.FromFile(File.ReadAllBytes(file));
            else if (!kind.IsAbstract && typeof(Object).IsAssignableFrom(kind)) asset = (Object)Activator.CreateInstance(kind, true);
            if ((object)asset == null) return null;
            if (!(asset is Component)) asset.name = name;
            return loaded[key] = asset;
        }

        /// <summary>
        /// Register and Clear have no counterpart in Unity's Resources. A registered asset is found
        /// by Load and LoadAll before any file on disk, as long as it fits the requested type.
        /// </summary>
        internal static void Register(string path, Object asset)
        {
            var gameObject = asset as GameObject ?? (asset as Component)?.owner;
            if ((object)gameObject != null) Engine.TakeOutOfScene(gameObject.transform);
            registered[path] = asset;
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
        }
    }
}
