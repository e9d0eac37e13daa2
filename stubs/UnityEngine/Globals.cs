// Stand-in for the game engine's global services: Time, Application, Screen, Input, GUI, Debug, WaitForSeconds and the enums the scripts name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The step of the current frame.
        /// </summary>
        public static float deltaTime { get; internal set; }

        /// <summary>
        /// The same step: frames here are never uneven, so there is nothing to smooth.
        /// </summary>
        public static float smoothDeltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// There is no splash screen.
        /// </summary>
        public static bool isShowingSplashScreen
        {
            get { return false; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TextAnchor
    {
        LowerCenter = 7,
    }

    /// <summary>
    /// What the host pressed before a frame is down during that frame only.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
        private static bool touched;
        private static bool touchDown;

        public static bool GetKeyDown(KeyCode key)
        {
            return downKeys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touchDown;
        }

        internal static void Press(KeyCode key)
        {
            pressedKeys.Add(key);
        }

        internal static void Touch()
        {
            touched = true;
        }

        internal static void BeginFrame()
        {
            downKeys.UnionWith(pressedKeys);
            pressedKeys.Clear();
            touchDown = touched;
            touched = false;
        }

        internal static void EndFrame()
        {
            downKeys.Clear();
            touchDown = false;
        }

        internal static void Reset()
        {
            pressedKeys.Clear();
            EndFrame();
            touched = false;
        }
    }

    /// <summary>
    /// Immediate-mode buttons: each call is recorded, and a button the host clicked answers true
    /// during the next frame.
    /// </summary>
    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        private static readonly HashSet<string> clicked = new HashSet<string>();
        private static readonly HashSet<string> clicksNow = new HashSet<string>();

        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static bool Button(Rect position, string text)
        {
            drawn.Add(text);
            return clicksNow.Contains(text);
        }

        internal static void Click(string label)
        {
            clicked.Add(label);
        }

        internal static void BeginFrame()
        {
            clicksNow.UnionWith(clicked);
            clicked.Clear();
        }

        internal static void EndFrame()
        {
            clicksNow.Clear();
        }

        internal static void Reset()
        {
            drawn.Clear();
            clicked.Clear();
            clicksNow.Clear();
            color = new Color(1f, 1f, 1f, 1f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
