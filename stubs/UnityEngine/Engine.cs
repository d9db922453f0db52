// Stand-in for the Unity player loop: the one global world of live objects, the lifecycle messages
// (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnLevelWasLoaded, OnDisable,
// OnDestroy), coroutines, deferred Destroy, Instantiate with reference remapping, the scene build
// list and resources. The host (or a test) registers scenes and prefabs and calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;

namespace UnityStub
{
    /// <summary>
    /// Holds every live object and behaviour in global lists and wakes behaviours (Awake, then
    /// OnEnable) as they become active. Each Frame runs, in order, fixed steps, Start, Update,
    /// coroutines, LateUpdate, destroys and then scene loads. Unlike Unity, time moves only when
    /// the host calls Frame or Play. Each frame adds exactly 1/60 s of unscaled time and 1/60 s
    /// times timeScale of game time.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> physics = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(float time, Object obj)> delayedDestroy = new List<(float, Object)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static string pendingLoad;
        static readonly List<(string name, AsyncOperation op, int frame)> pendingAsync = new List<(string, AsyncOperation, int)>();

        static int assetMode, building, suspend;
        internal static float time, unscaledTime, fixedTime, timeScale = 1f;
        internal static bool inFixed;
        static int frameCount;
        public static string activeScene { get; private set; } = "";

        /// <summary>Every line that Debug writes; the host prints them.</summary>
        public static event Action<string> Logged;

        internal static void Log(string line)
        {
            if (Logged != null) Logged(line); else Console.WriteLine(line);
        }

        // ---------- set-up by the host ----------

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static void AddResource(string path, Object asset) => resources[path] = asset;
        internal static Object Resource(string path) => resources.TryGetValue(path, out var o) ? o : null;

        /// <summary>Objects made inside this scope are assets (prefabs): not in any scene, never woken.</summary>
        public static IDisposable Assets() { assetMode++; return new Scope(() => assetMode--); }

        sealed class Scope : IDisposable
        {
            readonly Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() => end();
        }

        /// <summary>Forgets every object, scene, resource and clock: a fresh player.</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); physics.Clear(); coroutines.Clear();
            pendingDestroy.Clear(); delayedDestroy.Clear(); scenes.Clear(); resources.Clear(); pendingAsync.Clear();
            Logged = null;
            pendingLoad = null;
            time = unscaledTime = fixedTime = 0; timeScale = 1f; frameCount = 0;
            activeScene = "";
            Physics2D.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
        }

        // ---------- objects ----------

        internal static void Register(GameObject go)
        {
            go.live = assetMode == 0;
            if (go.live) objects.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (!go.live) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Rigidbody2D || c is Collider2D || c is DistanceJoint2D) physics.Add(c);
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (c is MonoBehaviour mb && go.live && building == 0 && suspend == 0 && go.activeInHierarchy) WakeOne(mb);
        }

        internal static GameObject GameObjectOf(Object o) => o is GameObject g ? g : ((Component)o).gameObject;

        internal static void Keep(Object target)
        {
            if (target is null) return;
            // This marks the root of the target's hierarchy as kept even when the target is a
            // child, whereas Unity's DontDestroyOnLoad acts only on root objects and warns for any
            // other.
            GameObjectOf(target).transform.root.gameObject.kept = true;
        }

        internal static GameObject Find(string path)
        {
            // Leading slashes are trimmed, and the first segment may match any live object, not
            // only a root, so "/A/B" is also found under a nested A. In Unity a leading slash
            // limits the search to roots.
            var parts = path.Trim('/').Split('/');
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                var t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    foreach (var c in t.children) if (c.name == parts[i] && c.gameObject.activeInHierarchy) { next = c; break; }
                    t = next;
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static IEnumerable<GameObject> Roots => objects.Where(o => !o.destroyed && o.transform.parent is null).ToArray();

        // ---------- lifecycle ----------

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string message, params object[] args)
        {
            var m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        /// <summary>Awake (once) and OnEnable for every active behaviour of the subtree.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.live || building > 0 || suspend > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) WakeOne(mb);
            }
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        static void Sleep(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                }
            foreach (var child in go.transform.children.ToArray()) Sleep(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool before)
        {
            if (!go.live) return;
            bool after = go.activeInHierarchy;
            if (before && !after) Sleep(go);
            else if (!before && after) Wake(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.gameObject.live || building > 0 || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) WakeOne(mb);
            else if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
        }

        // ---------- destroy ----------

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (delay > 0) delayedDestroy.Add((time + delay, obj));
            else pendingDestroy.Add(obj);
        }

        /// <summary>Takes the object out at once (end of frame, or a scene unload).</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform removes its whole GameObject here, whereas Unity refuses
                // to destroy a Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            physics.Remove(c);
            c.destroyed = true;
        }

        // ---------- instantiate ----------

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            suspend++;
            try
            {
                clone = CloneTree(src, map);
                clone.name = src.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            }
            finally { suspend--; }
            Wake(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var st = src.transform;
            var go = st is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tag = src.tag;
            if (!src.activeSelf) go.SetActive(false);
            var t = go.transform;
            t.localPos = st.localPos; t.localRot = st.localRot; t.localScl = st.localScl;
            if (st is RectTransform srt) ((RectTransform)t).sizeDelta = srt.sizeDelta;
            map[src] = go;
            map[st] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Assembly stubAssembly = typeof(Engine).Assembly;

        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields a clone copies, looked up once per type.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var known)) return known;
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != stubAssembly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly == stubAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField))) fields.Add(f);
                }
            return serializedFields[type] = fields.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, DeepCopy(f.GetValue(from), map));
        }

        internal static object DeepCopy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneFor(map);
                case Delegate _: return null;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), Enumerable.Range(0, a.Rank).Select(a.GetLength).ToArray());
                    if (a.Rank == 1) for (int i = 0; i < a.Length; i++) arr.SetValue(DeepCopy(a.GetValue(i), map), i);
                    else Array.Copy(a, arr, a.Length);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(DeepCopy(item, map));
                    return copy;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type.Assembly == stubAssembly && type.IsValueType) return v;
            // An object whose class lacks [Serializable] is returned as is, so the clone and the
            // original share it. Unity does not serialize such a field, and its clone keeps what
            // its own constructor gave.
            if (!type.IsValueType && !type.IsSerializable) return v;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, DeepCopy(f.GetValue(v), map));
            return clone;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c) { if (c != null && c.owner == owner) c.done = true; }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            foreach (var c in coroutines) if (c.owner == owner && c.routine == e) c.done = true;
        }
        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var c in coroutines) if (c.owner == owner && c.methodName == methodName) c.done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { c.done = true; Debug.LogException(ex); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = top.Current;
                c.wait = y;
                switch (y)
                {
                    case WaitForSeconds w: c.until = time + w.seconds; return;
                    case WaitForSecondsRealtime w: c.until = unscaledTime + w.seconds; return;
                    case IEnumerator nested: c.stack.Push(nested); c.wait = null; continue;
                    default: return;
                }
            }
        }

        enum Phase { Fixed, Frame, EndOfFrame }

        static void Resume(Phase phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                bool go;
                switch (c.wait)
                {
                    case WaitForFixedUpdate _: go = phase == Phase.Fixed; break;
                    // End-of-frame waits resume right after LateUpdate with no rendering in
                    // between, whereas Unity resumes them after the frame is rendered.
                    case WaitForEndOfFrame _: go = phase == Phase.EndOfFrame; break;
                    case WaitForSeconds _: go = phase == Phase.Frame && time >= c.until - 1e-5f; break;
                    case WaitForSecondsRealtime _: go = phase == Phase.Frame && unscaledTime >= c.until - 1e-5f; break;
                    case Coroutine other: go = phase == Phase.Frame && other.done; break;
                    case AsyncOperation op: go = phase == Phase.Frame && op.isDone; break;
                    default: go = phase == Phase.Frame; break;
                }
                if (go) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------- frame loop ----------

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) yield return mb;
        }

        static void Starts()
        {
            foreach (var mb in Running())
                if (!mb.started) { mb.started = true; Call(mb, "Start"); }
        }

        static void Send(string message)
        {
            foreach (var mb in Running())
                if (mb.started && FindMethod(mb.GetType(), message, 0) != null) Call(mb, message);
        }

        /// <summary>Plays one frame of 1/60 s.</summary>
        public static void Frame()
        {
            unscaledTime += FrameTime;
            time += FrameTime * timeScale;
            // Fixed steps catch up to game time with no limit per frame. Unity caps the catch-up
            // through Time.maximumDeltaTime, so a large timeScale runs more FixedUpdates per frame
            // here.
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6f)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixed = true;
                Send("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Resume(Phase.Fixed);
                inFixed = false;
            }
            Starts();
            Send("Update");
            Resume(Phase.Frame);
            Send("LateUpdate");
            Resume(Phase.EndOfFrame);
            EndOfFrame();
            PlayerPrefs.Flush();
            Input.EndFrame();
            frameCount++;
        }

        public static void Play(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        static void EndOfFrame()
        {
            foreach (var d in delayedDestroy.ToArray())
                if (time >= d.time) { delayedDestroy.Remove(d); pendingDestroy.Add(d.obj); }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadNow(n); }
            foreach (var a in pendingAsync.ToArray())
                if (frameCount > a.frame)
                {
                    pendingAsync.Remove(a);
                    LoadNow(a.name);
                    a.op.isDone = true;
                }
        }

        // ---------- scenes ----------

        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static void LoadScene(string name) => pendingLoad = name;

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            pendingAsync.Add((name, op, frameCount));
            return op;
        }

        /// <summary>Unloads every root not kept, builds the scene, wakes it and sends OnLevelWasLoaded.</summary>
        public static void LoadNow(string name)
        {
            int index = SceneIndex(name);
            if (index < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var root in Roots) if (!root.kept) DestroyNow(root);
            activeScene = name;
            var before = new HashSet<GameObject>(objects);
            building++;
            try { scenes[index].build(); }
            finally { building--; }
            foreach (var root in Roots) if (!before.Contains(root)) Wake(root);
            foreach (var mb in Running()) Call(mb, "OnLevelWasLoaded", index);
        }
    }
}
