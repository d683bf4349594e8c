// Stand-in for the Unity engine's player loop: message calls, coroutines, Invoke, destroys and
// scene loads, run frame by frame by the host through Host (a stand-in-only API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: what the host calls to do the engine's part.</summary>
    public static class Host
    {
        /// <summary>
        /// Each frame advances time by exactly this much, unlike Unity, where frame length follows
        /// real time.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static bool QuitRequested;
        /// <summary>Exceptions thrown by scripts' messages, logged as the engine would, and kept here.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void AddScene(string name, Action builder) => SceneManager.builders[name] = builder;

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Engine.Frame();
        }
        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.0001f));

        public static void SetButton(string name, bool held) => Input.Set(Input.buttonsNow, name, held);
        public static void SetKey(KeyCode key, bool held) => Input.Set(Input.keysNow, key, held);
        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        /// <summary>Destroys every object and clears the engine's state, scene builders kept.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.ToArray()) Engine.DestroyNow(go, false);
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.routines.Clear(); Engine.invokes.Clear();
            Engine.pendingDestroys.Clear(); Physics2D.colliders.Clear(); Physics2D.contacts.Clear();
            SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            Random.InitState(0);
            QuitRequested = false;
            Errors.Clear();
            Graphics.lastMaterial = null; GUI.lastLabel = null;
        }
    }

    public class Coroutine : YieldInstruction { internal bool done; }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        internal static bool deferAwake;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float due; }
        internal class Routine
        {
            public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait; public float until; public Coroutine handle;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name) { m = mi; break; }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message if the script has it; an exception is logged and kept, as the engine does.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }
        internal static void Fail(Exception e)
        {
            Host.Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void Register(Component c)
        {
            if (c is Collider2D col) Physics2D.colliders.Add(col);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (!deferAwake && b.gameObject.activeInHierarchy) AwakeOne(b);
            }
        }
        static void AwakeOne(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }
        internal static void AwakeHierarchy(GameObject go)
        {
            if (deferAwake || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b) AwakeOne(b);
            foreach (Transform t in go.transform.children.ToArray()) AwakeHierarchy(t.gameObject);
        }
        internal static void AwakeAll()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) AwakeOne(b);
        }
        internal static void StopHierarchyRoutines(GameObject go)
        {
            routines.RemoveAll(r => r.owner.gameObject == go || IsChildOf(r.owner.transform, go.transform));
        }
        static bool IsChildOf(Transform t, Transform ancestor)
        {
            for (Transform p = t.parent; p != null; p = p.parent) if (p == ancestor) return true;
            return false;
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Live(b) && b.started) Send(b, message);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (!b.started && Live(b)) { b.started = true; any = true; Send(b, "Start"); }
            }
        }

        internal static void Frame()
        {
            RunStarts();
            Input.BeginFrame();
            Time.fixedAccumulator += Host.FrameTime * Time.timeScale;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                SendAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Time.Advance(Host.FrameTime);
            SendAll("Update");
            RunRoutines(false);
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (inv.due > Time.time + 1e-5f) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed && inv.owner.gameObject.activeInHierarchy) Send(inv.owner, inv.method);
            }
            SendAll("LateUpdate");
            SendAll("OnGUI");
            // OnRenderImage gets null for both source and destination, whereas Unity passes the
            // camera's render textures.
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b) && b.started && b.GetComponent<Camera>() != null) Send(b, "OnRenderImage", null, null);
            RunRoutines(true);
            // Delayed and pending destroys land at the very end of the frame, after OnGUI,
            // rendering calls and end-of-frame coroutines, whereas Unity destroys objects before
            // rendering.
            foreach (var d in pendingDestroys.ToArray())
                if (d.due <= Time.time + 1e-5f) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
            SceneManager.Update();
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                r.handle.done = true;
                return r.handle;
            }
            r.stack.Push(e);
            Step(r);
            if (!r.handle.done) routines.Add(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator e = r.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Fail(ex); r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y;
                if (y is WaitForSeconds ws) r.until = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) r.until = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
            r.handle.done = true;
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case WaitForSeconds _: return Time.time + 1e-5f >= r.until;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup + 1e-5f >= r.until;
                case AsyncOperation ao: return ao.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (!routines.Contains(r) || (r.wait is WaitForEndOfFrame) != endOfFrame || !Ready(r)) continue;
                Step(r);
                if (r.handle.done) routines.Remove(r);
            }
        }

        internal static void DestroyNow(Object obj, bool notify = true)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject, notify);
                foreach (Component c in go.components.ToArray()) DestroyNow(c, notify);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // A Transform is only flagged destroyed here, where Unity refuses to destroy a
                // Transform and logs an error.
                if (c is Transform) { c.destroyed = true; return; }
                if (notify && c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb)
                {
                    behaviours.Remove(mb);
                    routines.RemoveAll(r => r.owner == mb);
                    invokes.RemoveAll(i => i.owner == mb);
                }
                if (c is Collider2D col) Physics2D.colliders.Remove(col);
            }
            else obj.destroyed = true;
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a component comes back as the same
            // instance, whereas Unity's Instantiate returns a copy.
            if (source == null) return (T)original;
            var map = new Dictionary<Object, Object>();
            bool defer = deferAwake;
            deferAwake = true;
            GameObject clone = CloneTree(source, map);
            deferAwake = defer;
            clone.name = source.name + "(Clone)";
            foreach (var pair in map) Remap(pair.Value, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (!deferAwake) AwakeHierarchy(clone);
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            if (src.transform is RectTransform)
            {
                go.components.Clear();
                var rt = new RectTransform { gameObject = go };
                go.components.Add(rt);
                go.transform = rt;
            }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go; map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field shallowly, private ones included, so arrays
                // and lists stay shared with the original, whereas Unity copies serialized fields
                // deeply and leaves the others at their initial values.
                var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                go.components.Add(copy);
                map[c] = copy;
                Register(copy);
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            if (!(copy is Component) || copy is Transform) return;
            // Only fields typed as a single Object are pointed at the clone; Unity also remaps
            // references held in arrays and lists.
            for (Type t = copy.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(copy) is Object v && map.TryGetValue(v, out Object n))
                        f.SetValue(copy, n);
        }
    }
}
