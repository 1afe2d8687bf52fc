// Stand-in for UnityEngine.Resources: Load returns what the start registered under that path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static Object Load(string path) => registry.TryGetValue(path, out var asset) ? asset : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>Registers an asset; a GameObject becomes a prefab: outside the scene, never woken, cloned by Instantiate.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) go.isAsset = true;
            registry[path] = asset;
        }
    }
}
