// Stand-in for the rest of UnityEngine's runtime API that the game calls: Time (simulated, 60
// frames a second), yield instructions, Application, Debug, PlayerPrefs (a file in the data
// folder), JsonUtility, Resources (text files under Assets/My/Resources, placeholder sprites,
// prefabs registered by the host), Camera, Input, audio, particles, renderers and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = Math.Max(0, value); }
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : Engine.FrameTime * Engine.timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time => Engine.inFixed ? Engine.fixedTime : Engine.time;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>The data folder: the host's --data setting.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// A fixed string in this stub, where Unity reports the identifier set in the player
        /// settings.
        /// </summary>
        public static string identifier => "com.example.wormgame";
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>From the environment's language (LANGUAGE, LC_ALL, LC_MESSAGES, LANG).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = new[] { "LANGUAGE", "LC_ALL", "LC_MESSAGES", "LANG" }
                    .Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
                lang = lang.Split(':', '_', '.', '-')[0].ToLowerInvariant();
                if (lang == "" || lang == "c" || lang == "posix") return SystemLanguage.English;
                try
                {
                    var english = new CultureInfo(lang).EnglishName.Split(' ')[0];
                    return Enum.TryParse(english, out SystemLanguage l) ? l : SystemLanguage.Unknown;
                }
                catch (CultureNotFoundException) { return SystemLanguage.Unknown; }
            }
        }

        /// <summary>
        /// Only logs the address in this stub, where Unity opens it with the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
        public static void LogError(object message) => Engine.Log("Error: " + message);
        public static void LogException(Exception e) => Engine.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs in this stub, where Unity makes the handheld device vibrate.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the data folder, one "key type value" line each. As in Unity the
    /// values live in memory: the file is written at the end of a frame that changed them, on an
    /// engine reset, when the program ends and before another data folder is read.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> prefs;
        static string loadedFrom;
        static bool changed;

        static PlayerPrefs() => AppDomain.CurrentDomain.ProcessExit += (sender, e) => Flush();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, (char type, string value)> Prefs
        {
            get
            {
                if (prefs != null && loadedFrom == FilePath) return prefs;
                Flush();
                loadedFrom = FilePath;
                prefs = new Dictionary<string, (char, string)>();
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3) prefs[Uri.UnescapeDataString(p[0])] = (p[1][0], Uri.UnescapeDataString(p[2]));
                    }
                return prefs;
            }
        }

        static void Set(string key, char type, string value)
        {
            Prefs[key] = (type, value);
            changed = true;
        }

        static string Get(string key, char type) => Prefs.TryGetValue(key, out var v) && v.type == type ? v.value : null;

        internal static void Flush()
        {
            if (changed) Save();
        }

        internal static void Forget()
        {
            Flush();
            prefs = null;
        }

        public static void Save()
        {
            var values = prefs ?? Prefs;
            changed = false;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllLines(loadedFrom, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + p.Value.type + "\t" + Uri.EscapeDataString(p.Value.value)));
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void DeleteAll() { Prefs.Clear(); changed = true; }

        /// <summary>Every saved value, for the host's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All => Prefs.OrderBy(p => p.Key).Select(p => new KeyValuePair<string, string>(p.Key, p.Value.value));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and leaves out private [SerializeField]
        /// fields, unlike Unity's JsonUtility, which writes serializable fields only and ignores
        /// properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite is 100 by 100 in this stub, where Unity gives the sprite's own rectangle
        /// within its texture.
        /// </summary>
        public Rect rect => new Rect(0, 0, 100, 100);
    }

    public class Material : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static string Folder => Path.Combine(Directory.GetCurrentDirectory(), "Assets", "My", "Resources");

        public static Object Load(string path)
        {
            var asset = Engine.Resource(path);
            if (asset != null) return asset;
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (Directory.Exists(dir))
            {
                var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>Sprites are blank placeholders named after the last part of the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Any path gives a sprite here, even one with no asset behind it, where Unity's
            // Resources.Load returns null for a missing asset.
            if (typeof(T) == typeof(Sprite))
            {
                if (!sprites.TryGetValue(path, out var s))
                    sprites[path] = s = new Sprite { name = path.Substring(path.LastIndexOf('/') + 1) };
                return (T)(Object)s;
            }
            return Load(path) as T;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size in this stub, where Unity reports the current screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Orthographic, size 5, on a 1920×1080 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (go.tag == "MainCamera" && !go.destroyed && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c) return c;
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x * 2 - 1) * orthographicSize * aspect, p.y + (v.y * 2 - 1) * orthographicSize, p.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3(((w.x - p.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((w.y - p.y) / orthographicSize + 1) / 2 * Screen.height, w.z - p.z);
        }
    }

    /// <summary>One finger: the host presses and lifts it.</summary>
    public static class Input
    {
        static bool up;
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static void Press(Vector3 screen) { mousePosition = screen; }
        public static void Release(Vector3 screen) { mousePosition = screen; up = true; }
        internal static void EndFrame() { up = false; }
        internal static void Reset() { up = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [NonSerialized] bool stopped;
        /// <summary>A clip sounds while the source is enabled, as when Unity's playOnAwake restarts it.</summary>
        public bool isPlaying => enabled && clip != null && !stopped;
        /// <summary>The last one-shot clip, for the host's show.</summary>
        public AudioClip lastOneShot { get; private set; }
        public void Play() { stopped = false; }
        public void Stop() { stopped = true; }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (enabled) lastOneShot = c; }
    }

    public class ParticleSystem : Component
    {
        public void Play() => Play(true);
        /// <summary>
        /// Does nothing in this stub, where Unity starts emitting particles, and Stop below
        /// likewise does not halt emission as Unity's does.
        /// </summary>
        public void Play(bool withChildren) { }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth;
        /// <summary>
        /// The position is dropped in this stub, where Unity stores it and draws the line through
        /// it.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine
{
    /// <summary>Unity's IMGUI event; the game only declares a field of it.</summary>
    public class Event { }
}
