// Stand-in for the Unity engine (UnityEngine): coroutine yields, time, logging, application, screen, input, player prefs, layers and the camera.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is always true here; Unity reports the real progress of a load.
        /// </summary>
        public bool isDone { get; } = true;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("error: " + Text(message));
        public static void LogException(Exception e) => Console.Error.WriteLine("exception: " + e);

        static string Text(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            return message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        internal static readonly RuntimePlatform defaultPlatform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static RuntimePlatform runningPlatform = defaultPlatform;

        public static RuntimePlatform platform => runningPlatform;
        public static int targetFrameRate { get; set; } = -1;
        static string streamingAssets;

        public static string streamingAssetsPath
        {
            get { return streamingAssets ?? Path.Combine(Path.GetDirectoryName(Resources.Folder.TrimEnd('/', '\\')), "StreamingAssets"); }
            set { streamingAssets = value; }
        }

        /// <summary>
        /// OpenURL and Quit only log a line here, which tests count; Unity opens the link or closes
        /// the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("url: " + url);

        public static void Quit() => Debug.Log("quit");
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here; Unity reports the real window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        static Vector3 mouse;
        static bool wantDown;
        static bool down;
        static bool wasDown;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => mouse;

        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            mouse = position;
            wantDown = buttonDown;
        }

        internal static void BeginFrame()
        {
            frameKeys = pressed;
            pressed = new HashSet<KeyCode>();
            wasDown = down;
            down = wantDown;
        }

        internal static void Clear()
        {
            pressed.Clear();
            frameKeys.Clear();
            mouse = Vector3.zero;
            wantDown = down = wasDown = false;
        }

        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);
        /// <summary>
        /// Only the left button (0) is tracked here; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !down && wasDown;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        internal static void Clear() => values.Clear();

        // Values stay in memory.
        public static void Save()
        {
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public class Camera : Behaviour
    {
        internal static Camera fallback;

        public static Camera main
        {
            get
            {
                Camera c = Engine.ActiveComponents<Camera>().Find(x => x.enabled);
                if (c != null)
                {
                    return c;
                }
                if (fallback == null)
                {
                    fallback = new GameObject("Main Camera", false).AddComponent<Camera>();
                    Engine.objects.Remove(fallback.gameObject);
                }
                return fallback;
            }
        }

        /// <summary>
        /// Both conversions assume 100 pixels per world unit with the origin at the screen centre,
        /// and they ignore the camera's position and projection, which Unity's methods use.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3((p.x - Screen.width / 2f) / 100f, (p.y - Screen.height / 2f) / 100f, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x * 100f + Screen.width / 2f, p.y * 100f + Screen.height / 2f, p.z);
    }
}
