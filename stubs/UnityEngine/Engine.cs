// Plain stand-in for the engine's clock, keyboard and screen (UnityEngine), not the engine itself.
// Loop sets the clock each frame; the host presses keys through Input.Press.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { F5 = 286, F6, F7, F8, F9, F10, F11, F12 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>The host presses a key: GetKeyDown is true for it during the next frame.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    public enum ForceMode2D { Impulse }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>The host's camera: a plain linear map of the map's box (-30..30, -5..25) to the screen.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        public Vector3 WorldToScreenPoint(Vector3 p)
            => new Vector3((p.x + 30f) / 60f * Screen.width, (p.y + 5f) / 30f * Screen.height, 0f);
    }
}
