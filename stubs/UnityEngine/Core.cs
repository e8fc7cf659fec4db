// Stand-in for the Unity engine, not the engine: vectors, maths, input, screen, saved preferences and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    /// <summary>
    /// A button is down (or up) for the one frame after the host presses (or releases) it.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

        /// <summary>
        /// Any button name is accepted here; Unity throws for a button not set up in its input
        /// manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static void Press(string buttonName) => down.Add(buttonName);
        public static void Release(string buttonName) => up.Add(buttonName);

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => width + " x " + height;
    }

    /// <summary>
    /// The display: the host sets the sizes it reports and the size it stands at.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Settable here so the host can choose them; in Unity, resolutions and currentResolution
        /// are read-only.
        /// </summary>
        public static Resolution[] resolutions;
        public static Resolution currentResolution;
        static bool full;

        static Screen() => Reset();

        public static bool fullScreen
        {
            get => full;
            set => SetResolution(currentResolution.width, currentResolution.height, value);
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Resolution size = new Resolution { width = width, height = height };
            if (!size.Equals(currentResolution) || full != fullscreen)
                Engine.Say("screen: " + size + (fullscreen ? ", fullscreen" : ", windowed"));
            currentResolution = size;
            full = fullscreen;
        }

        internal static void Reset()
        {
            resolutions = new Resolution[0];
            currentResolution = new Resolution();
            full = true;
        }
    }

    /// <summary>
    /// Kept in memory, read at first use from the file the host names (when it exists) and written back by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path;
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = path != null && File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1]))
                        : new Dictionary<string, int>();
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;

        /// <summary>
        /// Writes only here, and only when the host named a file; Unity also writes preferences
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, Prefs.Select(kv => kv.Key + "=" + kv.Value));
        }

        internal static void Reset()
        {
            path = null;
            prefs = null;
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
            Engine.Say("quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}
