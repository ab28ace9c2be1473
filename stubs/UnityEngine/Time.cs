// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: Time, Screen and Input, all set by the host through EngineLoop and the Input additions.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>0 freezes game time; Update still runs.</summary>
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Input
    {
        internal static bool down, held;

        /// <summary>In screen pixels; set by the host.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;

        /// <summary>Host: the left button goes down; GetMouseButtonDown holds for the next frame run.</summary>
        public static void Press() { down = true; held = true; }
        /// <summary>Host: the left button goes up.</summary>
        public static void Release() => held = false;
    }
}
