// Stand-in for the Unity engine: Caching, remembering which url and version WWW.LoadFromCacheOrDownload has fetched.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static bool ready { get { return true; } }

        public static bool IsVersionCached(string url, int version) { lock (cached) return cached.Contains(version + " " + url); }

        internal static void Add(string url, int version) { lock (cached) cached.Add(version + " " + url); }
    }
}
