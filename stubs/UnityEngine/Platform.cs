// Stand-in for UnityEngine (Unity's engine API): application, resources, saved preferences, logging,
// scenes and the art, audio and material classes (which hold values and draw nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// This is always Android, even where Unity would report the editor.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets");

        // From the setting PERSISTENT_DATA_PATH (tests use a temporary folder), else beside the program.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void Quit() => quitting?.Invoke();
    }

    // Load(path): a TextAsset when Assets/Resources/<path>.<ext> is a text file, else (missing art) a blank
    // placeholder prefab. A placeholder's art data, if any, is Assets/Resources/<path>.prefab.json (see Spine);
    // it may name the prefab's children: {"children": {"1": {"children": {"a": {}, "b": {}}}}}.
    public static class Resources
    {
        internal static readonly Type[] ArtComponents = { typeof(SkeletonAnimation), typeof(MeshRenderer) };
        static readonly string[] textKinds = { ".txt", ".json", ".xml", ".csv", ".bytes", ".yaml" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static string FilePath(string path) => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var found)) return found;
            string name = Path.GetFileName(path);
            string dir = Path.GetDirectoryName(FilePath(path));
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && textKinds.Contains(Path.GetExtension(f)))
                : null;
            Object asset = file != null ? new TextAsset(File.ReadAllText(file)) { name = name } : new GameObject(name, true, path);
            if (asset is GameObject g && File.Exists(FilePath(path) + ".prefab.json"))
                AddChildren(g, JsonDocument.Parse(File.ReadAllText(FilePath(path) + ".prefab.json")).RootElement, path);
            loaded[path] = asset;
            return asset;
        }

        static void AddChildren(GameObject g, JsonElement art, string path)
        {
            if (!art.TryGetProperty("children", out var kids)) return;
            foreach (var k in kids.EnumerateObject())
                AddChildren(new GameObject(k.Name, true, path) { transform = { parent = g.transform } }, k.Value, path);
        }

        /// <summary>
        /// This frees nothing: every asset stays in the Load cache until Clear.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static void Clear() => loaded.Clear();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // Kept in PlayerPrefs.json under persistentDataPath.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Read() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            // Every SetInt rewrites the file at once, while Unity holds changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }

    // Reads local files (a path or a file:// URL) at once.
    public class WWW
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            // Only local files are read, and a missing file gives an empty byte array with no
            // error.
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }
        public bool isDone => true;
        public byte[] bytes { get; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    // Hands on to System.Text.Json: public fields, lists, enums as numbers.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also fills public properties that have setters, which Unity's
        /// JsonUtility ignores.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    // Completes at once.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
        public float progress => 1f;
        public bool allowSceneActivation { get; set; } = true;
    }

    public class Renderer : Component
    {
        Material shared;
        /// <summary>
        /// The getter makes one material with no shader on first use and keeps returning it. Unity
        /// instead gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material { get { return shared ?? (shared = new Material((Shader)null)); } set { shared = value; } }
        public int sortingOrder { get; set; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// A new shader comes back for any name, where Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; }
        public Shader shader { get; set; }
    }

    public sealed class MaterialPropertyBlock
    {
        public void SetColor(string name, Color value) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public void Play() { }
        public void Pause() { }
        public void UnPause() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    // The game loads no real scenes: loading does nothing and completes at once.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => new AsyncOperation();
        public static bool UnloadScene(string sceneName) => true;
    }
}

namespace UnityEngine.UI
{
    // The namespace is imported by the game's files; nothing in it is used.
    internal static class Unused { }
}
