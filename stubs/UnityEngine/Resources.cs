// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: Resources (assets registered by the host, text files shipped in the output's Resources
// folder), TextAsset and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<(string path, Object asset)> registry = new List<(string, Object)>();

        /// <summary>
        /// Host: registers an asset under a path (a path registered again is replaced). A GameObject
        /// and its whole hierarchy become an asset: out of the scene, never sent a message.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            var i = registry.FindIndex(e => e.path == path);
            if (i >= 0) registry[i] = (path, asset); else registry.Add((path, asset));
            if (asset is GameObject go)
            {
                if (go.transform.parentT is not null) go.transform.SetParent(null, true);
                go.asset = true;
                EngineLoop.RefreshTree(go);
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach (var (p, asset) in registry)
                if (p == path && asset is T t) return t;
            if (typeof(T) != typeof(TextAsset)) return null;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            registry.Where(e => (e.path == path || e.path.StartsWith(path + "/")) && e.asset is T)
                .Select(e => (T)e.asset).ToArray();
    }

    public sealed class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
