// Stand-in for the Unity engine's player loop: the host program registers scenes and assets, loads
// a scene and runs frames; this class calls the scripts' lifecycle methods, coroutines, invokes and
// messages, copies prefabs and destroys objects, as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, float> loadTimes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static int pendingAt;

        /// <summary>Where the stand-ins tell what a person would see or hear (an ad, a sound, a page opened).</summary>
        public static Action<string> Print = Console.WriteLine;

        public static string ActiveScene { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>Forgets every scene, asset, object and preference: a fresh start (used by tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            scenes.Clear(); loadTimes.Clear(); assets.Clear(); objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
            pendingScene = null; pendingOperation = null; ActiveScene = null; FrameCount = 0;
            Time.Reset(); Input.Reset(); Screen.width = 720; Screen.height = 1280;
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>How long an async load of the scene takes, as the device would take to load it
        /// (a frame unless the host says otherwise).</summary>
        public static void SetLoadTime(string name, float seconds) { loadTimes[name] = seconds; }

        /// <summary>Keeps an asset (a prefab, texture, sprite, clip) under its Resources path.</summary>
        public static T RegisterAsset<T>(string path, T asset) where T : Object
        {
            if (asset is GameObject go) MarkAsset(go);
            assets[path] = asset;
            return asset;
        }

        /// <summary>A new prefab root, kept out of every scene.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            bool was = building; building = true;
            var go = new GameObject(name);
            MarkAsset(go);
            foreach (var t in components) go.AddComponent(t);
            building = was;
            return go;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform c in go.transform) MarkAsset(c.gameObject);
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.ToArray(); }

        internal static IEnumerable<Component> AllComponents()
        {
            foreach (var go in objects.ToArray()) foreach (var c in go.components.ToArray()) yield return c;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var c in AllComponents()) if (c is MonoBehaviour b && !b.destroyed) yield return b;
        }

        internal static void Created(GameObject go) { if (!go.isAsset) objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            InitSerialized(c, 0);
            if (c.gameObject.isAsset || building) return;
            if (c is MonoBehaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset || building) return;
            if (active) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Wake(b);
            foreach (Transform t in go.transform) Activate(t.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b) { Sleep(b); StopCoroutines(b, null); }
            foreach (Transform t in go.transform) if (t.gameObject.m_Active) Deactivate(t.gameObject);
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (go.transform.parent != null && go.transform.parent.gameObject.isAsset && !go.isAsset) MarkAsset(go);
            else if (go.transform.parent != null && !go.transform.parent.gameObject.isAsset && go.isAsset) Unmark(go);
            bool now = go.activeInHierarchy;
            if (wasActive != now) ActivationChanged(go, now);
        }

        static void Unmark(GameObject go)
        {
            go.isAsset = false;
            objects.Add(go);
            foreach (Transform c in go.transform) Unmark(c.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour m) || b.gameObject.isAsset || building || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(m);
            else Sleep(m);
        }

        // ---- scenes ----

        /// <summary>Replaces the loaded scene by the named one at once (the host's first load).</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (var go in objects.ToArray())
                if (!go.transform.root.gameObject.dontDestroy && go.transform.parent == null) DestroyNow(go);
            ActiveScene = name;
            var before = new HashSet<GameObject>(objects);
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var go in objects.ToArray())
                if (!before.Contains(go) && go.transform.parent == null) Activate(go);
            // What the new scene destroyed while waking goes before its first frame (it gets no Start).
            foreach (var d in toDestroy.ToArray())
                if (d.at <= Time.time) { toDestroy.Remove(d); DestroyNow(d.obj); }
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pendingScene = name; pendingOperation = op; pendingAt = FrameCount + 1;
            if (op != null && loadTimes.TryGetValue(name, out var t)) pendingAt = FrameCount + Mathf.Max(1, Mathf.RoundToInt(t / FrameTime));
        }

        public static bool IsLoading { get { return pendingScene != null; } }

        // ---- frames ----

        public static void Frame()
        {
            if (pendingScene != null && FrameCount >= pendingAt)
            {
                string s = pendingScene; var op = pendingOperation;
                pendingScene = null; pendingOperation = null;
                LoadScene(s);
                if (op != null) op.done = true;
            }
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in Behaviours())
                    if (!b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        b.started = true; any = true;
                        var r = Call(b, "Start");
                        if (r is IEnumerator e) StartCoroutine(b, e, null);
                    }
            }
            // Frame never calls FixedUpdate, which Unity runs at its fixed timestep, and never
            // calls OnGUI.
            foreach (var b in Behaviours()) if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.target.destroyed) continue;
                var m = FindMethod(inv.target.GetType(), inv.method, 0);
                if (m != null) m.Invoke(inv.target, null);
            }
            StepCoroutines(false);
            foreach (var b in Behaviours()) if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in toDestroy.ToArray())
                if (d.at <= Time.time) { toDestroy.Remove(d); DestroyNow(d.obj); }
            FrameCount++;
            Time.EndFrame();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); if (top is CustomYieldInstruction) return; continue; }
                object y = top.Current;
                co.waitFor = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                else if (y is CustomYieldInstruction c) { if (!c.keepWaiting) continue; co.stack.Push(c); co.waitFor = null; }
                return;
            }
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waitFor;
            // WaitForEndOfFrame resumes right after LateUpdate, since nothing is rendered here. In
            // Unity it resumes only once the frame has been rendered.
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeAt;
            if (y is AsyncOperation op) return op.isDone;
            if (y is Coroutine other) return other.done;
            return true;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); co.done = true; continue; }
                if (!Ready(co, endOfFrame)) continue;
                if (co.stack.Count > 0 && co.stack.Peek() is CustomYieldInstruction c)
                {
                    if (c.keepWaiting) continue;
                    co.stack.Pop();
                }
                Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) { co.done = true; coroutines.Remove(co); }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add((target, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }


        // ---- messages ----

        /// <summary>The method of that name on the most derived class that declares it, private ones included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (m.GetParameters().Length == argCount || (argCount == 1 && m.GetParameters().Length == 0)))
                    {
                        found = m;
                        break;
                    }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        static object Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                var m = FindMethod(b.GetType(), name, value == null ? 0 : 1);
                if (m == null) continue;
                received = true;
                try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t, bool immediate)
        {
            if (obj == null) return;
            if (immediate) DestroyNow(obj);
            else toDestroy.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
                MarkDestroyed(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) { if (c.gameObject.activeInHierarchy) Sleep(b); StopCoroutines(b, null); if (b.awoken) Call(b, "OnDestroy"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform) MarkDestroyed(t.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b) { StopCoroutines(b, null); CancelInvoke(b, null); if (b.awoken) Call(b, "OnDestroy"); }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, bool placed = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)CopyPlain(original);
                return copy;
            }
            GameObject srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool was = building; building = true;
            GameObject dst;
            try
            {
                dst = CloneStructure(srcGo, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component sc) CopyFields(sc, pair.Value, map);
                dst.name = srcGo.name + "(Clone)";
                if (parent != null) dst.transform.SetParent(parent, placed);
                if (placed) { dst.transform.position = position; dst.transform.rotation = rotation; }
            }
            finally { building = was; }
            if (!building && !dst.isAsset && dst.activeInHierarchy) Activate(dst);
            return original is Component ? (Object)map[original] : dst;
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name);
            dst.m_Active = src.m_Active; dst.tag = src.tag; dst.layer = src.layer;
            if (src.transform is RectTransform) dst.ReplaceTransform(new RectTransform());
            map[src] = dst; map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                dst.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cc = CloneStructure(child.gameObject, map);
                cc.transform.m_Parent = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
        }

        /// <summary>Null serialized strings, lists, arrays and [Serializable] objects become empty, as the
        /// engine's deserialisation leaves them.</summary>
        static void InitSerialized(object o, int depth)
        {
            if (depth > 6) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var v = Activator.CreateInstance(t);
                    InitSerialized(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            // Any struct is returned and copied whole here. Unity copies a custom struct only when
            // it is marked [Serializable].
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map);
                return copy;
            }
            return null;
        }

        static object CopyPlain(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            // Every instance field is copied as it stands, private and non-serialized ones
            // included. Reference fields therefore point at the same objects as the original's,
            // such as a Material's dictionaries. Unity's Instantiate gives the copy its own data
            // instead.
            foreach (var f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy))
                f.SetValue(copy, f.GetValue(original));
            for (var t = original.GetType().BaseType; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
