// Stand-in for the Unity engine's player loop, scene loading, Application, Time and Resources.
// Engine is stand-in-only: the host (example/, tests) registers the build list and drives frames.
//   Engine.AddScene(name, build); Engine.Start(0); then Engine.Frame() once per 1/60 s.
// A frame: Start (behaviours not started yet), FixedUpdate, Physics2D.Step, Update, animators, audio,
// Tick, the frame's destroys, then a pending scene load. Only behaviours awake, active and enabled
// when the frame begins take part in it. Awake is held back while a scene is built, then runs in
// creation order; otherwise AddComponent/Instantiate/SetActive run it at once (if active).
// Engine.ExecutionOrder(type, order) stands for the project's Script Execution Order: each frame's Start, FixedUpdate
// and Update run the lower orders first (default 0), then creation order.
// A GameObject given to RegisterAsset (under any path) is a prefab: outside every scene, never
// updated or found, kept across loads; make prefabs inside a scene's build so that they never awake.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<Type, int> order = new Dictionary<Type, int>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static bool building;
        static int pendingLoad = -1;
        internal static Scene active = new Scene(-1, "");

        public static Action<string> Print = Console.WriteLine;
        public static event Action Tick;
        public static bool quit { get; internal set; }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static void ExecutionOrder(Type script, int executionOrder) => order[script] = executionOrder;
        internal static int SceneCount => scenes.Count;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); comps.Clear(); doomed.Clear(); seen.Clear(); scenes.Clear(); order.Clear(); assets.Clear(); Resources.cache.Clear();
            building = quit = false; pendingLoad = -1; active = new Scene(-1, "");
            Tick = null;
            Input.Reset();
            Time.timeScale = 1; Time.time = 0; Time.deltaTime = 1 / 60f;
            Application.isPlaying = true; Application.dataPath = null;
            RenderTexture.active = null;
            Physics2D.ResetAll();
        }

        public static void Start(int buildIndex) => Load(buildIndex);
        public static void Start(string sceneName) => Load(Index(sceneName));
        internal static int Index(string name)
        {
            int i = SceneIndex(name);
            return i >= 0 ? i : throw new ArgumentException("no scene named " + name + " in the build list");
        }
        internal static void RequestLoad(int index) => pendingLoad = Check(index);
        static int Check(int i) => i >= 0 && i < scenes.Count ? i : throw new ArgumentException("no scene " + i + " in the build list");

        static void Load(int index)
        {
            Check(index);
            foreach (var g in Roots().Where(g => !g.keep).ToArray()) Kill(g);
            Sweep();
            active = new Scene(index, scenes[index].name);
            Print("scene " + index + " " + active.name);
            building = true;
            try { scenes[index].build(); }
            finally { building = false; }
            foreach (var c in comps.ToArray()) TryAwake(c);
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !quit; i++) Frame(); }

        public static void Frame()
        {
            // Time.deltaTime here is exactly timeScale / 60 every frame, however long the host
            // takes, whereas Unity measures each frame's real duration before scaling it.
            float dt = Time.deltaTime = Time.timeScale / 60f;
            Time.time += dt;
            var list = comps.OfType<MonoBehaviour>().Where(b => b.awoken && b.isActiveAndEnabled)
                .OrderBy(b => order.TryGetValue(b.GetType(), out int o) ? o : 0).ToArray();
            foreach (var b in list) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start", null); }
            // FixedUpdate and the physics step run once per frame with the frame's dt here; Unity
            // runs them zero or more times per frame at the fixed step Time.fixedDeltaTime.
            if (dt > 0)
            {
                Each(list, "FixedUpdate");
                Physics2D.Step(dt);
            }
            // No LateUpdate is sent in this stub; Unity calls it on every active, enabled
            // behaviour after Update and after animators advance.
            Each(list, "Update");
            Animator.AdvanceAll(dt);
            AudioSource.AdvanceAll(dt);
            Tick?.Invoke();
            EndFrame();
            if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; Load(i); }
            Input.EndFrame();
        }
        static void Each(MonoBehaviour[] list, string message)
        {
            foreach (var b in list) if (b.started && b.isActiveAndEnabled) Send(b, message, null);
        }
        static void EndFrame()
        {
            while (doomed.Count > 0)
            {
                var d = doomed.ToArray(); doomed.Clear();
                foreach (var o in d) Kill(o);
            }
            Sweep();
        }

        public static void RegisterAsset(string resourcePath, Object asset)
        {
            assets[resourcePath] = asset;
            if (asset is GameObject g) g.asset = true;
        }

        public static void EditorCall(Action call)
        {
            bool was = Application.isPlaying;
            Application.isPlaying = false;
            try { call(); } finally { Application.isPlaying = was; }
        }

        public static void EditFrame() => EditorCall(() =>
        {
            var list = comps.OfType<MonoBehaviour>().Where(b => b.awoken && b.isActiveAndEnabled
                && b.GetType().IsDefined(typeof(ExecuteInEditMode), true)).ToArray();
            foreach (var b in list) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start", null); }
            Each(list, "Update");
            EndFrame();
        });

        internal static IEnumerable<T> All<T>() where T : Component
        {
            int n = comps.Count;
            for (int i = 0; i < n && i < comps.Count; i++)
                if (comps[i] is T t && !t.destroyed && !t.go.transform.root.gameObject.asset) yield return t;
        }
        internal static IEnumerable<GameObject> Roots() =>
            objects.Where(g => !g.destroyed && !g.asset && g.transform.parent is null);

        // ---- Awake, messages, destroy ----
        internal static void TryAwake(Component c)
        {
            if (c.awoken || c.destroyed || building || !c.go.activeInHierarchy) return;
            c.awoken = true;
            if (c is MonoBehaviour m) Send(m, "Awake", null);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<string> seen = new HashSet<string>();
        internal static void Send(MonoBehaviour b, string message, object arg)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
            try { m.Invoke(b, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                // As Unity does, a script's exception is logged (the same one once) and the loop goes on.
                var x = e.InnerException;
                // Unity logs every occurrence; here a repeat with the same script type, message,
                // exception type and text is dropped until Reset clears the set.
                if (seen.Add(key.Item1.Name + message + x.GetType() + x.Message))
                    Console.Error.WriteLine("exception in " + key.Item1.Name + "." + message + ": " + x);
            }
        }

        internal static void DestroyNow(Object o) => Kill(o);
        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject, where Unity refuses and logs
        /// an error that a Transform cannot be destroyed.
        /// </summary>
        static void Kill(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject);
                foreach (var c in g.comps.ToArray()) if (c is Transform) c.destroyed = true; else Kill(c);
                g.transform.SetParent(null, false);
                g.destroyed = true;
            }
            else if (o is Transform t) Kill(t.gameObject);
            else if (o is Component c)
            {
                c.destroyed = true;
                c.go.comps.Remove(c);
                if (c.awoken && c is MonoBehaviour m) Send(m, "OnDestroy", null);
            }
            else o.destroyed = true;
        }
        static void Sweep() { objects.RemoveAll(g => g.destroyed); comps.RemoveAll(c => c.destroyed); }

        // ---- Instantiate ----
        static readonly Type[] stops = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                // The copy's fields are shallow here, so an array or list is shared with the
                // original, whereas Unity's Instantiate copies serialized data into a separate
                // object.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<(Component from, Component to)>();
            var root = Copy(srcGo, map, made);
            root.name = srcGo.name + "(Clone)";
            foreach (var (from, to) in made) CopyFields(from, to, map);
            var rt = root.transform;
            if (!(parent is null)) rt.SetParent(parent, false);
            // When a parent is given without a position, the copy gets the original's world
            // position here; Unity's Instantiate(original, parent) keeps the original's local
            // position, taken relative to the new parent.
            rt.position = position ?? srcGo.transform.position;
            rt.rotation = rotation ?? srcGo.transform.rotation;
            foreach (var (from, to) in made) to.OnCopied();
            foreach (var (_, to) in made) TryAwake(to);
            return map[original];
        }
        static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> made)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.SetActive(src.activeSelf);
            map[src] = g;
            foreach (var c in src.comps)
            {
                if (c is Transform st)
                {
                    map[st] = g.transform;
                    g.transform.localPosition = st.localPosition; g.transform.localRotation = st.localRotation; g.transform.localScale = st.localScale;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                made.Add((c, n));
            }
            foreach (var k in src.transform.kids) Copy(k.gameObject, map, made).transform.SetParent(g.transform, false);
            return g;
        }
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            bool standIn = from.GetType().Assembly == typeof(Object).Assembly;
            for (var t = from.GetType(); !stops.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(standIn || f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))))
                        continue;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out var v)) f.SetValue(to, v);
                }
        }
        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            if (v == null || v is string || type.IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (v is AnimationCurve ac) { r = ac.Clone(); return true; }
            Type e = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            // Any other reference field, such as a [Serializable] class or a list of them, keeps
            // the value the new component's constructor gave it, while Unity copies such classes
            // by value.
            if (e == null || !(e.IsValueType || e == typeof(string) || typeof(Object).IsAssignableFrom(e))) return false;
            var items = ((System.Collections.IEnumerable)v).Cast<object>()
                .Select(x => x is Object xo && map.TryGetValue(xo, out var xm) ? xm : x).ToArray();
            var arr = Array.CreateInstance(e, items.Length);
            for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
            r = type.IsArray ? arr : Activator.CreateInstance(type, arr);
            return true;
        }

        // ---- the text screen ----
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            sb.Append("scene ").Append(active.buildIndex).Append(' ').Append(active.name).Append('\n');
            foreach (var g in Roots()) Describe(g, 0, sb);
            var sounds = All<AudioSource>().Where(s => s.isPlaying && s.clip != null).Select(s => s.clip.name).ToArray();
            sb.Append("sounds: ").Append(sounds.Length == 0 ? "-" : string.Join(", ", sounds)).Append('\n');
            return sb.ToString();
        }
        static string F(float f) => (Math.Round(f, 2) + 0.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
        static void Describe(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeSelf) return;
            var p = g.transform.position;
            sb.Append(' ', depth * 2).Append(g.name).Append(" (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(')');
            foreach (var c in g.comps)
            {
                if (c is SpriteRenderer sr && sr.enabled)
                    sb.Append(" sprite=").Append(sr.sprite ? sr.sprite.name : "-").Append(" a=").Append(F(sr.color.a * sr.MaterialAlpha()));
                else if (c is UI.Image im && im.enabled)
                    sb.Append(" image=").Append(im.sprite ? im.sprite.name : "-").Append(" a=").Append(F(im.color.a));
                else if (c is UI.Text tx && tx.enabled)
                    sb.Append(" text=\"").Append((tx.text ?? "").Replace("\n", "\\n")).Append("\" a=").Append(F(tx.color.a));
            }
            sb.Append('\n');
            foreach (var k in g.transform.kids) Describe(k.gameObject, depth + 1, sb);
        }
    }

    public static class Application
    {
        static string data;
        public static bool isPlaying { get; internal set; } = true;
        /// <summary>Full path of Assets/ under the current folder unless set (for tests).</summary>
        public static string dataPath { get => data ?? Path.GetFullPath("Assets"); set => data = value; }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static void Quit() => Engine.quit = true;
    }

    public static class Time
    {
        /// <summary>1/60 s times timeScale, fixed when the frame begins.</summary>
        public static float deltaTime { get; internal set; } = 1 / 60f;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Assets under Application.dataPath/Resources (.png: a Sprite named after the file;
    /// other files: a TextAsset), after the ones the host registered with Engine.RegisterAsset.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static Object Load(string path)
        {
            if (Engine.assets.TryGetValue(path, out var a)) return a;
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file == null ? null : FromFile(file);
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = Engine.assets.Where(kv => kv.Key == path || kv.Key.StartsWith(path + "/")).ToList();
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                found.AddRange(Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                    .Select(f => new KeyValuePair<string, Object>(path + "/" + Path.GetFileName(f), FromFile(f))));
            else if (Load(path) is Object one) found.Add(new KeyValuePair<string, Object>(path, one));
            return found.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Value).OfType<T>().ToArray();
        }

        static Object FromFile(string file)
        {
            if (cache.TryGetValue(file, out var o)) return o;
            var name = Path.GetFileNameWithoutExtension(file);
            o = file.EndsWith(".png") ? new Sprite(name) : (Object)new TextAsset(File.ReadAllText(file)) { name = name };
            return cache[file] = o;
        }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304,
    }

    /// <summary>Keys, buttons ("A", "B", "X", "Back", "Start") and axes as the host sets them; the
    /// Down/Up edges compare with the state at the end of the last frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> on = new HashSet<string>(), was = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] pads = new string[0];

        public static void SetKey(KeyCode key, bool held) => Set("key " + key, held);
        public static void SetButton(string name, bool held) => Set(name, held);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void ReleaseAll() { on.Clear(); axes.Clear(); }
        public static void SetJoystickNames(params string[] names) => pads = names;
        static void Set(string k, bool down) { if (down) on.Add(k); else on.Remove(k); }
        internal static void EndFrame() { was.Clear(); was.UnionWith(on); }
        internal static void Reset() { on.Clear(); was.Clear(); axes.Clear(); pads = new string[0]; }

        public static bool GetKey(KeyCode key) => on.Contains("key " + key);
        public static bool GetKeyDown(KeyCode key) => Down("key " + key);
        public static bool GetKeyUp(KeyCode key) => Up("key " + key);
        public static bool GetButton(string name) => on.Contains(name);
        public static bool GetButtonDown(string name) => Down(name);
        public static bool GetButtonUp(string name) => Up(name);
        static bool Down(string k) => on.Contains(k) && !was.Contains(k);
        static bool Up(string k) => !on.Contains(k) && was.Contains(k);
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        /// <summary>
        /// Gives the raw value the host set, with no smoothing, where Unity's GetAxis moves
        /// keyboard axes toward their target at the input manager's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string name) => GetAxisRaw(name);
        public static string[] GetJoystickNames() => (string[])pads.Clone();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string n;
        internal Scene(int index, string name) { buildIndex = index; n = name; }
        public int buildIndex { get; }
        public string name => n ?? "";
    }

    /// <summary>LoadScene takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.SceneCount;
        public static Scene GetActiveScene() => Engine.active;
        /// <summary>
        /// A build index outside the list throws ArgumentException at the call here; Unity logs an
        /// error and loads nothing.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        /// <summary>
        /// An unknown name throws ArgumentException at the call here, where Unity logs an error
        /// that the scene is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.Index(sceneName));
    }
}
