// Stand-in for Unity's runtime services (no Unity here): Time, Input (driven by the start
// program), PlayerPrefs kept in a file, Application, Screen, QualitySettings, Cursor, Debug, and
// the stand-in speaker that prints what plays.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        public static int frameCount;
        internal static void Advance(float dt)
        {
            deltaTime = unscaledDeltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Comma, Minus, Period, Slash, Equals,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, PageUp, PageDown, KeypadEnter, LeftShift,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public struct Touch { public int fingerId; }

    /// <summary>Keys, mouse buttons and the mouse as the start program sets them between frames.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
        static Vector3 framePosition, lastPosition;
        static float pendingScroll, scroll;
        public static Vector3 mousePosition;
        public static Touch[] touches { get { return new Touch[0]; } }

        public static void SetKey(KeyCode key, bool hold)
        {
            if (hold && held.Add(key)) pendingDown.Add(key);
            if (!hold) held.Remove(key);
        }
        public static void MoveMouse(Vector3 to) { mousePosition = to; }
        public static void Scroll(float amount) { pendingScroll += amount; }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pendingDown);
            pendingDown.Clear();
            lastPosition = framePosition; framePosition = mousePosition;
            scroll = pendingScroll; pendingScroll = 0;
        }
        internal static void EndFrame() { down.Clear(); lastPosition = framePosition; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>The project's mouse axes: movement this frame in pixels times 0.1, and the wheel.</summary>
        public static float GetAxis(string axis)
        {
            if (axis == "Mouse Horizontal") return (framePosition.x - lastPosition.x) * 0.1f;
            if (axis == "Mouse Vertical") return (framePosition.y - lastPosition.y) * 0.1f;
            if (axis == "Mouse ScrollWheel") return scroll;
            // Any axis name other than these three gives 0 in this stub. Unity throws an
            // ArgumentException for an axis that is not set up.
            return 0;
        }
    }

    /// <summary>Preferences in a text file (PlayerPrefs.path), read at first use, written on Save.</summary>
    public static class PlayerPrefs
    {
        public static string path = System.Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "player.prefs";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(path)) return values;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] p = line.Split('\t');
                    if (p.Length < 3) continue;
                    string key = Unescape(p[1]);
                    if (p[0] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                    if (p[0] == "f") values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                    if (p[0] == "s") values[key] = Unescape(p[2]);
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
                (kv.Value is string s ? Escape(s) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        /// <summary>Forgets what was read, so the file is read again at the next use.</summary>
        public static void Reload() { values = null; }

        public static void SetInt(string key, int v) { Values[key] = v; }
        public static void SetFloat(string key, float v) { Values[key] = v; }
        public static void SetString(string key, string v) { Values[key] = v; }
        public static int GetInt(string key, int d = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : d; }
        public static float GetFloat(string key, float d = 0) { return Values.TryGetValue(key, out object v) && v is float f ? f : d; }
        public static string GetString(string key, string d = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : d; }
        public static void DeleteKey(string key) { Values.Remove(key); }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        /// <summary>OnApplicationQuit runs, the preferences are written and the run ends.</summary>
        public static void Quit() { Engine.Quit(); }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
        public static Resolution[] resolutions = {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 },
        };
        /// <summary>
        /// Width, height and mode change at once in this stub. Unity applies a resolution switch
        /// only when the current frame finishes.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Low", "Medium", "High" };
        public static int vSyncCount = 1;
        static int level = 2;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    /// <summary>The render scale that the renderer applies (no renderer here: the factors are the result).</summary>
    public static class ScalableBufferManager
    {
        public static float widthScaleFactor = 1, heightScaleFactor = 1;
        public static void ResizeBuffers(float w, float h) { widthScaleFactor = w; heightScaleFactor = h; }
    }

    public static class Cursor { public static bool visible = true; }

    public static class Debug
    {
        public static void Log(object message) { Speaker.Say("[log] " + message); }
        public static void LogWarning(object message) { Speaker.Say("[warning] " + message); }
        public static void LogError(object message) { Speaker.Say("[error] " + message); }
    }

    /// <summary>The stand-in speaker and console: every line that plays or is logged is printed.</summary>
    public static class Speaker
    {
        public static List<string> lines = new List<string>();
        public static System.Action<string> output = System.Console.WriteLine;
        public static void Say(string line) { lines.Add(line); output?.Invoke(line); }
    }
}
