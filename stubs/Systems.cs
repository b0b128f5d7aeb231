// Stand-in for the Unity engine's settings, prefs, resources, logging and scene loading, with only
// the members that the scripts, the example host and the tests call. It is not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Kept in memory for the life of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    /// <summary>
    /// Loads Resources/PATH.json from beside the program: its "m_Script" names the ScriptableObject
    /// class, and its other members fill that class's public fields. Object references in it are
    /// blank placeholders that carry only a name.
    /// </summary>
    public static class Resources
    {
        internal static bool loading;

        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            JsonNode asset = JsonNode.Parse(File.ReadAllText(file));
            string script = (string)asset["m_Script"];
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
            loading = true;
            try
            {
                return (Object)asset.Deserialize(type, new JsonSerializerOptions { IncludeFields = true });
            }
            finally
            {
                loading = false;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scenes in the build, by name; the host fills it with the builder of each.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Disables and destroys the current scene's objects, then builds the named scene. An empty
        /// or unknown name logs an error and keeps the current scene, as Unity does.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToArray())
                Object.Destroy(g);
            active = new Scene { name = sceneName };
            build();
        }
    }
}
