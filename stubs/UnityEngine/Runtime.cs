// Stand-in for the game engine (UnityEngine): time, input, screen, preferences, log, resources and
// web requests. Input, screen and platform read what the host set (see Host). Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Static classes answer from the host's fields for input, screen size and platform.
    /// Preferences and loaded assets come from dictionaries in memory, and web requests are
    /// blocking HTTP calls.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public struct Touch
    {
        public Vector2 position;
        public int fingerId;
    }

    public static class Input
    {
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButton(string buttonName) => Host.buttons.Contains(buttonName);
        public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
        public static bool anyKeyDown => Host.anyKeyDown;
        /// <summary>
        /// Only button 0 ever reads as pressed in this stub, unlike Unity, where buttons 1 and 2
        /// report the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
        public static Vector3 mousePosition => Host.mousePosition;
        public static int touchCount => Host.touches.Count;
        public static Touch GetTouch(int index) => Host.touches[index];
        public static Vector3 acceleration => Host.acceleration;
    }

    public static class Screen
    {
        public static int width => Host.screenWidth;
        public static int height => Host.screenHeight;
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        public static RuntimePlatform platform => Host.platform;
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context is ignored in this stub. Unity uses it to highlight that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) => Console.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab the host registered under the path, else a blank placeholder asset for a file of
        /// that path under the Resources folder beside the build (.png texture, .guiskin skin, .asset
        /// mesh), else null.
        /// </summary>
        public static Object Load(string path)
        {
            if (Host.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (Host.assets.TryGetValue(path, out Object asset)) return asset;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), folder = Path.GetDirectoryName(full);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            switch (Path.GetExtension(file))
            {
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    asset = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
                    break;
                case ".guiskin": asset = new GUISkin(); break;
                default: asset = new Mesh(); break;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return Host.assets[path] = asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }

    /// <summary>A real HTTP GET of the URL, done when the object is made.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text { get; } = "";
        public string error { get; }
        /// <summary>
        /// This is always true here because the constructor blocks until the request ends. Unity's
        /// WWW downloads in the background and reports false until it has finished.
        /// </summary>
        public bool isDone => true;

        public WWW(string url)
        {
            try
            {
                HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}
