// Stand-in for the Unity engine (not the real engine). Engine is the stand-in's own entry, not a
// Unity class: Step runs one frame (advances Time, sends Start and Update, ends pending Destroys) for
// the example and the tests, and Reset clears the loaded scene. Resources reads the Resources folder;
// prefabs and animator controllers there are blank placeholders in a plain text form (see LoadPrefab).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static bool loadingAsset;
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Step sends only Start and Update, while Unity also sends FixedUpdate and LateUpdate each
        /// frame. Unity runs every pending Start of a frame before any Update; here each behaviour
        /// gets its Start and its Update before the next behaviour gets either.
        /// </summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var go in objects.ToList())
            {
                foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!c || !c.enabled || !c.awoken || !go.activeInHierarchy) continue;
                    if (!c.started) { c.started = true; Send(c, "Start"); }
                    if (c) Send(c, "Update");
                }
            }
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0; t < seconds; t += deltaTime) Step(deltaTime);
        }

        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
            PlayerPrefs.values = null;
            Resources.cache.Clear();
        }

        internal static void Send(Component c, string message)
        {
            var type = c.GetType();
            if (!_messages.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[(type, message)] = m;
            }
            try { m?.Invoke(c, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); }
        }

        internal static Component Attach(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = g;
            g.components.Add(c);
            return c;
        }

        internal static void Wake(Component c)
        {
            if (c is not MonoBehaviour b || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b && b.enabled) Send(b, "OnEnable");
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Hierarchy(t.gameObject)));

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            var components = o is GameObject g ? Hierarchy(g).SelectMany(x => x.components).ToList() : new List<Component> { (Component)o };
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.destroyed))
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            foreach (var c in components) c.destroyed = true;
            if (o is GameObject go)
            {
                foreach (var x in Hierarchy(go).ToList()) { x.destroyed = true; objects.Remove(x); }
                go.transform.SetParent(null);
            }
            else ((Component)o).gameObject.components.Remove((Component)o);
        }

        internal static GameObject Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            GameObject Copy(GameObject s, Transform parent)
            {
                var g = new GameObject(s.name) { layer = s.layer };
                if (!s.activeSelf) g.SetActive(false);
                g.transform.SetParent(parent);
                g.transform.localPosition = s.transform.localPosition;
                g.transform.localRotation = s.transform.localRotation;
                g.transform.localScale = s.transform.localScale;
                map[s] = g; map[s.transform] = g.transform;
                foreach (var c in s.components.Where(c => c is not Transform)) map[c] = Attach(g, c.GetType());
                foreach (var child in s.transform.children) Copy(child.gameObject, g.transform);
                return g;
            }
            var root = Copy(source, null);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform).ToList())
            {
                // Only public fields that are not readonly or NonSerialized are copied, and
                // arrays, lists and other plain objects stay shared with the source. Unity's
                // Instantiate also copies private [SerializeField] fields and gives the clone its
                // own copies of serialized values.
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(f => !f.IsNotSerialized && !f.IsInitOnly))
                    {
                        var value = f.GetValue(pair.Key);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
                        f.SetValue(pair.Value, value);
                    }
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
            }
            foreach (var g in Hierarchy(root).Where(g => g.activeInHierarchy).ToList())
                foreach (var c in g.components.ToList()) Wake(c);
            return root;
        }

        /// <summary>
        /// A placeholder prefab: one line a GameObject, indented two spaces a level under its parent;
        /// a line "+Type field=value ..." adds a component to the GameObject above it. A value naming
        /// a path of children ("Body/Foot") refers to that object, or its component of the field's type.
        /// </summary>
        internal static GameObject LoadPrefab(string text)
        {
            loadingAsset = true;
            var stack = new List<GameObject>();
            var fields = new List<(Component, string[])>();
            try
            {
                foreach (var line in text.Split('\n').Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
                {
                    var depth = (line.Length - line.TrimStart().Length) / 2;
                    var tokens = line.Trim().Split(' ');
                    if (tokens[0].StartsWith("+"))
                    {
                        var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                            .First(t => t.Name == tokens[0].Substring(1) && typeof(Component).IsAssignableFrom(t));
                        fields.Add((stack[depth - 1].AddComponent(type), tokens.Skip(1).ToArray()));
                        continue;
                    }
                    var g = new GameObject(tokens[0]);
                    if (depth > 0) g.transform.SetParent(stack[depth - 1].transform);
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(g);
                }
            }
            finally { loadingAsset = false; }
            foreach (var (c, assignments) in fields)
            {
                foreach (var a in assignments)
                {
                    var kv = a.Split('=');
                    var f = c.GetType().GetField(kv[0]);
                    object value;
                    if (typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        var target = kv[1].Split('/').Aggregate(stack[0].transform, (t, n) => t.children.First(x => x.name == n)).gameObject;
                        value = f.FieldType == typeof(GameObject) ? target : target.GetComponent(f.FieldType);
                    }
                    else value = f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture);
                    f.SetValue(c, value);
                }
            }
            return stack[0];
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output here; Unity writes them to its console and log file.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>The Resources folder, next to the build output unless pointed elsewhere.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var cached)) return cached;
            var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            // A .png becomes an empty Texture2D here, and any other file that is not a prefab, an
            // audio clip too, becomes a TextAsset; Unity imports each asset by its type.
            Object asset = Path.GetExtension(file) switch
            {
                ".prefab" => Engine.LoadPrefab(File.ReadAllText(file)),
                ".png" => new Texture2D(),
                _ => new TextAsset { text = File.ReadAllText(file) },
            };
            asset.name = Path.GetFileName(path);
            return cache[path] = asset;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The data folder that holds the prefs file.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "data");
        internal static Dictionary<string, string> values;

        static string file => Path.Combine(folder, "PlayerPrefs.json");

        static Dictionary<string, string> Values =>
            values ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Values reach the file only through Save here; Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }
    }
}
