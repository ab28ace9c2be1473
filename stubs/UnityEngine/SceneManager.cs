// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: scenes are builders the host registers by name; a load replaces the scene's objects at
// the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "";
        internal static string pending;

        /// <summary>Host: the code that builds a scene's objects.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        /// <summary>Loads at the end of the current frame (or of the next frame run, outside a frame).</summary>
        public static void LoadSceneAsync(string name)
        {
            if (builders.ContainsKey(name)) pending = name;
            else Console.Error.WriteLine($"Scene '{name}' couldn't be loaded: it is not registered.");
        }

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void LoadPending()
        {
            var name = pending;
            pending = null;
            EngineLoop.ClearScene();
            active = name;
            EngineLoop.hold++;
            try { builders[name](); }
            finally { EngineLoop.Release(); }
        }

        internal static void Reset()
        {
            pending = null;
            active = "";
        }
    }
}
