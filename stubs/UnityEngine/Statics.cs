// Stand-in for the Unity engine: time, input, the page bridge, the console, immediate-mode GUI
// and gizmos. What reaches the page, the console or the screen goes to the host's output.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum KeyCode
    {
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Time
    {
        /// <summary>The frame's game time: frame time scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseHeld, mousePressed, mouseDownThisFrame;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && (mouseHeld || mouseDownThisFrame); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownThisFrame; }
    }

    public static class Application
    {
        /// <summary>Always true: the stand-in is a player, never the editor.</summary>
        public static bool isPlaying { get { return true; } }

        public static void ExternalCall(string functionName, params object[] args)
        {
            string[] values = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                values[i] = args[i] is string ? "\"" + args[i] + "\"" : System.Convert.ToString(args[i], CultureInfo.InvariantCulture);
            Host.Print("page: " + functionName + "(" + string.Join(", ", values) + ")");
        }

        public static void ExternalEval(string script) { Host.Print("page: " + script); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            if (CanStreamedLevelBeLoaded(name))
                Host.pendingLevel = name;
            else
                Debug.LogError("Level '" + name + "' couldn't be loaded");
        }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.scenes.ContainsKey(levelName); }

        public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1f : 0f; }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Host.Print("warning: " + message); }
        public static void LogError(object message) { Host.Print("error: " + message); }
    }

    /// <summary>Labels drawn during OnGUI are collected for the host's screen.</summary>
    public static class GUILayout
    {
        public static void BeginVertical() { }
        public static void BeginVertical(string style) { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Label(string text) { Host.guiLines.Add(text); }
        public static bool Toggle(bool value, string text) { Host.guiLines.Add("[" + (value ? "x" : " ") + "] " + text); return value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue) { return value; }
    }

    /// <summary>Gizmos are drawn in the editor only; in a player they have no effect.</summary>
    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
