// Stand-in for the Unity engine's services: Time, Screen, SystemInfo, Input, Debug, PlayerPrefs (a JSON
// file in persistentDataPath), Application, Resources (host assets, then files under the output
// folder's Resources/), JsonUtility (on Newtonsoft.Json), WWW (HttpClient; the GAME_SERVER setting
// sends every request to that origin), scene loading, Physics2D and Camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 and writable, whereas Unity reports the real screen size through
        /// read-only properties; ScreenToWorldPoint below depends on these values.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return Environment.OSVersion.Platform + " " + System.Runtime.InteropServices.RuntimeInformation.OSArchitecture; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string deviceUniqueIdentifier
        {
            // Gives this host's machine id or machine name, not a per-device id as Unity does.
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    public enum KeyCode { None, Backspace, Escape, Space, C }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && Host.mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Host.mouseUp; }
        public static Vector3 mousePosition { get { return Host.MousePosition; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Host.Log.Add(line);
            Console.WriteLine(line);
        }
        /// <summary>
        /// Writes the same plain line as Log, while Unity marks the entry as an error.
        /// </summary>
        public static void LogError(object message) { Log(message); }
        /// <summary>
        /// Does nothing here, where Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    /// <summary>Int, float and string prefs, written to persistentDataPath/PlayerPrefs.json on every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(loadedFrom)) : new Store();
                }
                return store;
            }
        }
        static void Set<T>(Dictionary<string, T> target, string key, T value)
        {
            DeleteKey(key, false);
            target[key] = value;
            Save();
        }
        static void DeleteKey(string key, bool save)
        {
            Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key);
            if (save) Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value); }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { DeleteKey(key, true); }
        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }
        static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data)); }
    }

    public enum SystemLanguage { English, Turkish, German, French, Spanish, Italian, Russian, Arabic, Unknown }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Always "1.0", not the version set for the project as in Unity.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Uses the process culture rather than the device language; a culture whose
                // English name is not in the short enum above, such as Portuguese, gives Unknown,
                // though Unity's enum lists it.
                string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "iv" ? "English" : new CultureInfo(CultureInfo.CurrentCulture.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(language, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
        public static int targetFrameRate;

        static readonly List<string> scenes = new List<string>();
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int loadedLevel { get { return SceneIndex(loadedLevelName); } }
        internal static int SceneIndex(string name)
        {
            if (!scenes.Contains(name)) scenes.Add(name);
            return scenes.IndexOf(name);
        }
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Host.RequestScene(name); }
        /// <summary>
        /// The list holds only names already loaded or looked up, in that order, not Unity's build
        /// list; an index not yet seen throws.
        /// </summary>
        public static void LoadLevel(int index) { Host.RequestScene(scenes[index]); }
        /// <summary>
        /// Only records the URL; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    /// <summary>Blank engine assets for art and sound that are not in this project.</summary>
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture2D : Object { }
    public class Material : Object { }
    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".csv", ".bytes" };
        static readonly Type[] placeholders = { typeof(Sprite), typeof(AudioClip), typeof(Texture2D), typeof(Material), typeof(RuntimeAnimatorController) };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            Object asset = Host.GetAsset(path);
            if (asset != null) return type.IsInstanceOfType(asset) ? asset : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), so);
                so.name = Path.GetFileName(path);
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in textExtensions)
                    if (File.Exists(file + ext)) return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file + ext) };
            // Any path of these types gives a blank asset even where nothing exists, where Unity
            // returns null; its name is the whole path.
            if (placeholders.Contains(type))
            {
                var blank = (Object)Activator.CreateInstance(type);
                blank.name = path;
                return blank;
            }
            return null;
        }
    }

    /// <summary>The engine's JSON rule: public and [SerializeField] fields, no properties, handed to Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return fields;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Culture = CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
        internal static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
    }

    public class WWWForm
    {
        /// <summary>
        /// Always a new empty dictionary, whereas Unity's holds the form's content type.
        /// </summary>
        public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
    }

    /// <summary>An HTTP request done when constructed: POST with a body, else GET.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }

        /// <summary>
        /// Blocks until the reply or the ten-second timeout, so text and error are final once
        /// constructed, unlike Unity's WWW, which completes asynchronously.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) url = server.TrimEnd('/') + uri.PathAndQuery;
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var h in headers ?? new Dictionary<string, string>())
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = client.Send(request))
                {
                    string body = response.Content.ReadAsStringAsync().Result;
                    if (response.IsSuccessStatusCode) text = body;
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex) { error = ex.GetBaseException().Message; }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders()
        {
            return Host.Components().OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy);
        }
        static float Distance(Collider2D c, Vector2 point) { return ((Vector2)c.transform.position - point).magnitude; }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircleAll(point, radius).FirstOrDefault(); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            // Measures only from each collider's transform position; its shape and size are
            // ignored, unlike in Unity.
            return Colliders().Where(c => Distance(c, point) <= radius).ToArray();
        }
        /// <summary>With a zero direction: the collider whose box holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored for any value and only box colliders count, without
            // rotation or offset, whereas Unity casts along the direction against every collider
            // shape.
            foreach (var c in Colliders().OfType<BoxCollider2D>())
            {
                Vector3 scale = c.transform.lossyScale, centre = c.transform.position;
                if (Math.Abs(origin.x - centre.x) <= Math.Abs(c.size.x * scale.x) / 2 && Math.Abs(origin.y - centre.y) <= Math.Abs(c.size.y * scale.y) / 2)
                    return new RaycastHit2D { collider = c };
            }
            return new RaycastHit2D();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 5 and private, whereas Unity lets the orthographic size be set.
        /// </summary>
        float orthographicSize = 5f;
        /// <summary>The camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get { return Host.Objects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
        /// <summary>Orthographic projection: pixels around the screen centre to world units around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel, centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Stand-in so that the scripts' import of UnityEngine.Networking resolves.</summary>
    public class UnityWebRequest { }
}
