// Stand-in for Unity's runtime services: Time, Debug, PlayerPrefs (kept in a file), Application,
// Screen, Input, Resources, SceneManager and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return Host.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// In this stub this advances only once per frame, together with unscaledTime, while
        /// Unity's realtimeSinceStartup is real clock time and changes even within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static void Reset() { timeScale = 1f; time = 0; unscaledTime = 0; }
        internal static void EndFrame() { time += deltaTime; unscaledTime += unscaledDeltaTime; }
    }

    public static class Debug
    {
        /// <summary>Where the log lines go; the host prints them as they come.</summary>
        public static Action<string> sink = Console.WriteLine;

        public static void Log(object message) { sink(Convert.ToString(message)); }
        public static void LogWarning(object message) { sink("Warning: " + message); }
        public static void LogError(object message) { sink("Error: " + message); }
        public static void LogException(Exception e) { sink("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        public static IReadOnlyDictionary<string, string> All { get { return values; } }

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void SetInt(string key, int value) { values[key] = "i" + value; }
        public static void SetString(string key, string value) { values[key] = "s" + value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        }


        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
    }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "sequins");

        /// <summary>Set by the host before anything is read or saved (tests use a fresh folder); the
        /// folder exists once asked for, as the engine's does.</summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } set { dataPath = value; } }
        public static bool isLoadingLevel { get { return Host.IsLoading; } }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Host.RequestLoad(name, op);
            return op;
        }

        /// <summary>
        /// Only prints the address here; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }

        /// <summary>
        /// Every mode is granted at once in this stub, while Unity may ask the user, who can
        /// refuse.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { done = true }; }
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed 720 x 1280 and writable here; in Unity these are read-only and report the real
        /// window size.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public static class Input
    {
        public static Vector3 acceleration;
        public static Gyroscope gyro = new Gyroscope();
        internal static void Reset() { acceleration = Vector3.zero; gyro = new Gyroscope(); }
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Host.assets.TryGetValue(path, out var a) && a ? a : null;
        }

        public static Object Load(string path, Type type)
        {
            var a = Load(path);
            return a != null && type.IsInstanceOfType(a) ? a : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Every component of that type on the loaded scene's objects, active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>()
        {
            var list = new List<T>();
            // Only components of the loaded scene's objects are returned here; Unity's version
            // also returns loaded assets and hidden objects.
            foreach (var c in Host.AllComponents()) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            var list = new List<Object>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (var kv in Host.assets) if (kv.Key.StartsWith(prefix) && kv.Value) list.Add(kv.Value);
            return list.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName, null); }
        /// <summary>
        /// Loading by build index only logs an error in this stub; Unity loads the scene at that
        /// index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Debug.LogError("Scenes are loaded by name here"); }
    }
}
