// Unity engine stand-in (engine code that cannot be had here): Time, Application, Input, Screen, PlayerPrefs,
// Debug, QualitySettings, layers and tags, and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is frame-stepped unscaled time, not wall-clock time as in Unity, so it advances
        /// only when frames are advanced.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // The step is never capped here, whereas Unity clamps deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; frameCount = 0; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static RuntimePlatform s_platform = DefaultPlatform();
        internal static bool s_online = true;
        static string s_dataPath;

        internal static RuntimePlatform DefaultPlatform()
        {
            if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
            if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
            return RuntimePlatform.LinuxPlayer;
        }

        public static RuntimePlatform platform { get { return s_platform; } }
        public static bool isMobilePlatform { get { return s_platform == RuntimePlatform.Android || s_platform == RuntimePlatform.IPhonePlayer; } }
        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return s_online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    // Without the variable, each process gets its own temp folder, so saved files
                    // do not carry over between runs as they do in Unity's fixed per-product
                    // folder.
                    s_dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                        ?? Path.Combine(Path.GetTempPath(), "housework-game-" + Environment.ProcessId);
                    Directory.CreateDirectory(s_dataPath);
                }
                return s_dataPath;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// Nothing is opened; the address is only reported to the host.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Report("open url: " + url); }

        /// <summary>
        /// Quit here only sets a flag and reports it; the process does not end as it would in
        /// Unity.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; EngineHost.Report("quit"); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; }
    }

    public static class Input
    {
        internal static bool s_held, s_down, s_up;
        internal static Vector3 s_mouse;
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mouse; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return Application.isMobilePlatform && (s_held || s_up) ? 1 : 0; } }

        /// <summary>
        /// The index is ignored and a default Touch with fingerId 0 is always returned, where Unity
        /// throws for an index outside the current touches.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            return new Touch();
        }

        /// <summary>
        /// Only the left button (0) is ever pressed here; the other buttons always read false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        internal static void EndFrame()
        {
            s_down = false;
            s_up = false;
            s_keysDown.Clear();
            if (!s_held) EngineHost.PointerOverUI = false;
        }

        internal static void Reset() { s_held = s_down = s_up = false; s_mouse = Vector3.zero; s_keysDown.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1024 by 768 here, whatever the window is, unlike Unity,
        /// where it follows the display.
        /// </summary>
        public static int width { get; } = 1024;
        public static int height { get; } = 768;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static int GetInt(string key, int defaultValue = 0) { return s_values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }

        public static void Save()
        {
            var data = s_values.ToDictionary(p => p.Key, p => new[] { p.Value is int ? "int" : p.Value is float ? "float" : "string", Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture) });
            // The file is written but never read back by this class, so stored values start empty
            // on each run, unlike Unity, which restores saved prefs.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }

        internal static void Wipe()
        {
            s_values.Clear();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning print nothing here, unlike Unity; only errors are kept, in the host's
        /// error list.
        /// </summary>
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) { EngineHost.Errors.Add(Convert.ToString(message)); }
        public static void LogException(Exception e) { LogError(e.ToString()); }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    // The project's tags and layers: Unity's built-in ones plus those in ProjectSettings/TagManager.json.
    internal static class TagManager
    {
        static List<string> s_tags;
        static Dictionary<string, int> s_layers;

        static void Load()
        {
            if (s_tags != null) return;
            s_tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
            s_layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
            var path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.json");
            if (!File.Exists(path)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                if (doc.RootElement.TryGetProperty("tags", out var tags)) foreach (var t in tags.EnumerateArray()) s_tags.Add(t.GetString());
                if (doc.RootElement.TryGetProperty("layers", out var layers)) foreach (var l in layers.EnumerateObject()) s_layers[l.Name] = l.Value.GetInt32();
            }
        }

        internal static bool IsDefined(string tag) { Load(); return s_tags.Contains(tag); }

        internal static int Layer(string name) { Load(); return name != null && s_layers.TryGetValue(name, out var l) ? l : -1; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return TagManager.Layer(layerName); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name; } }
    }

    public static class SceneManager
    {
        static string s_active = "";

        public static Scene GetActiveScene() { return new Scene { m_name = s_active }; }

        internal static void SetActive(string name) { s_active = name; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            World.s_pendingScene = sceneName;
            World.s_pendingOp = op;
            return op;
        }
    }
}
