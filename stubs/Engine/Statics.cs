// Stand-in for Unity's static services: Time, Input (KeyCode), Screen, Application (scene loading,
// persistentDataPath, OpenURL), SceneManagement.SceneManager, Resources and TextAsset, Debug,
// SystemInfo, Handheld, GUI and its Event: plain, driven by the player through EngineHost.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double unscaledTimeD;
        internal static double levelLoadTime;
        internal static int frames;
        internal static bool inFixedStep;
        private static float scale = 1f;
        private static float delta;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
        public static float unscaledDeltaTime { get { return (float)Runtime.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTime); } }
        public static int frameCount { get { return frames; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frames++;
            delta = (float)(Runtime.FrameTime * scale);
            timeD += Runtime.FrameTime * scale;
            unscaledTimeD += Runtime.FrameTime;
        }

        internal static void ResetClock()
        {
            timeD = 0;
            unscaledTimeD = 0;
            levelLoadTime = 0;
            frames = 0;
            scale = 1f;
            delta = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // The mouse and keys as the player set them for the current frame.
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool mouseDown;
        internal static bool mouseHeld;
        internal static bool mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        // A second finger on the screen, for FingerGestures' pinches.
        internal static Vector3 finger2;
        internal static bool finger2Down;
        internal static bool finger2Held;
        internal static bool finger2Up;

        public static Vector3 mousePosition { get { return mouse; } }

        /// <summary>
        /// This stub reports only button 0 (with a press also counting as held), so buttons 1 and 2
        /// always give false; Unity reports all three mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && (mouseHeld || mouseDown); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void EndFrame()
        {
            mouseDown = false;
            mouseUp = false;
            finger2Down = false;
            finger2Up = false;
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 in this stub, unlike Unity, which returns the current size of the
        /// window or device screen.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        internal static string loadedLevelNameValue = "";

        [System.Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            Runtime.RequestLoad(name, null);
        }

        [System.Obsolete("Use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Runtime.RequestLoad(name, op);
            return op;
        }

        [System.Obsolete("Use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new Runtime.AdditiveLoad();
            Runtime.RequestLoad(name, op);
            return op;
        }

        [System.Obsolete("Use SceneManager.GetActiveScene")]
        public static string loadedLevelName
        {
            get { return loadedLevelNameValue; }
        }

        /// <summary>
        /// This stub only logs the URL; Unity opens it in the system browser or the matching app.
        /// </summary>
        public static void OpenURL(string url)
        {
            Runtime.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            if (!EngineHost.QuitRequested)
            {
                EngineHost.QuitRequested = true;
                Runtime.QuitMessages();
            }
        }

        // PERSISTENT_DATA_PATH, read at each access; else the folder "persistent" here. Created.
        public static string persistentDataPath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            // Always English in this stub, whereas Unity reports the language the operating system
            // is set to.
            get { return SystemLanguage.English; }
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;
        private readonly byte[] data;

        public TextAsset()
        {
            content = "";
            data = new byte[0];
        }

        public TextAsset(string text)
        {
            content = text;
            data = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
            content = System.Text.Encoding.UTF8.GetString(bytes);
            if (content.Length > 0 && content[0] == '\uFEFF')
            {
                content = content.Substring(1);
            }
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

        // A TextAsset from the Resources folder next to the running assembly, else a prefab
        // that the player builds (built once, then the same asset is returned).
        public static Object Load(string path)
        {
            string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(folder, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            Object asset;
            if (Runtime.assetCache.TryGetValue(path, out asset) && asset)
            {
                return asset;
            }
            if (EngineHost.PrefabLoader == null)
            {
                return null;
            }
            Runtime.buildingAsset++;
            try
            {
                asset = EngineHost.PrefabLoader(path);
            }
            finally
            {
                Runtime.buildingAsset--;
            }
            if ((object)asset != null)
            {
                Runtime.assetCache[path] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            GameObject go = o as GameObject;
            if (!(o is T) && (object)go != null && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return go.GetComponent<T>();
            }
            return o as T;
        }

        public static Object Load(string path, System.Type type)
        {
            Object o = Load(path);
            return (object)o != null && type.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Runtime.Log(Str(message));
        }

        /// <summary>
        /// The context argument is dropped here; Unity uses it to highlight that object in the
        /// editor when the message is selected.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Runtime.Log("LogWarning: " + Str(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Runtime.Log("LogError: " + Str(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(System.Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            string line = "LogException: " + exception.GetType().Name + ": " + exception.Message;
            string stack = exception.StackTrace;
            if (!string.IsNullOrEmpty(stack))
            {
                // Only the first line of the stack trace is kept, where Unity logs the whole
                // trace.
                line += "\n  " + stack.Split('\n')[0].Trim();
            }
            Runtime.Log(line);
        }

        /// <summary>
        /// Empty in this stub; Unity draws the line in the Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        private static string Str(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class SystemInfo
    {
        // DEVICE_ID when set, else a fixed hash of the machine's name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = System.Environment.GetEnvironmentVariable("DEVICE_ID");
                if (!string.IsNullOrEmpty(id))
                {
                    return id;
                }
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes("device:" + System.Environment.MachineName));
                return System.Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Fixed at "PC" here, whereas Unity reports the actual model of the device.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>
        /// Taken from the memory the .NET garbage collector sees as available, which can differ
        /// from the physical memory Unity reports, for example under a container limit.
        /// </summary>
        public static int systemMemorySize { get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing in this stub; Unity vibrates the phone or tablet.
        /// </summary>
        public static void Vibrate()
        {
        }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Draws nothing in this stub, while Unity draws the texture into the given screen
        /// rectangle during OnGUI.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public enum EventType
    {
        Repaint = 7,
        Layout = 8
    }

    // The GUI event that OnGUI is called for: each frame a layout pass, then a repaint pass.
    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings
        {
            get { return EngineHost.BuildScenes != null ? EngineHost.BuildScenes.Count : 0; }
        }
    }
}
