// Stand-in for the Unity engine's player loop, scenes and messages: the host drives it through Engine (frames at
// 60 a second, FixedUpdate, Start/Update/LateUpdate, coroutines, Invoke, destroy, scene loads), plus Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long, so frame times here never follow real elapsed time
        /// as Unity's Time.deltaTime does.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        const double Eps = 1e-5;

        internal class Pending
        {
            internal Object target;
            internal double due;
        }

        internal class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal double due;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Pending> destroyQueue = new List<Pending>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time, unscaled;
        static double fixedAccum;
        internal static int pass;
        static int suspend;
        static string pendingScene;
        static AsyncOperation pendingOp;

        public static string ActiveSceneName { get; private set; } = "";

        public static event Action<string> SceneLoaded;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Start(string sceneName)
        {
            LoadNow(sceneName);
        }

        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Step();
            }
        }

        public static void Step()
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            time += Time.frameDelta;
            unscaled += FrameTime;
            RunStarts();
            fixedAccum += Time.frameDelta;
            while (fixedAccum + Eps >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunStarts();
            CallAll("Update");
            RunInvokes();
            RunCoroutines();
            CallAll("LateUpdate");
            Animator.RunEvents();
            foreach (Pending p in destroyQueue.ToArray())
            {
                if (time + Eps >= p.due)
                {
                    destroyQueue.Remove(p);
                    DestroyNow(p.target);
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOp;
                pendingScene = null;
                pendingOp = null;
                LoadNow(name);
                if (op != null)
                {
                    op.isDone = true;
                }
            }
            Input.EndFrame();
        }

        public static void SendApplicationFocus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void SendApplicationPause(bool pause)
        {
            Broadcast("OnApplicationPause", pause);
            if (pause)
            {
                PlayerPrefs.Save();
            }
        }

        public static void SendApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            pendingScene = null;
            pendingOp = null;
            suspend = 0;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            scenes.Clear();
            SceneLoaded = null;
            ActiveSceneName = "";
            time = unscaled = fixedAccum = 0;
            Time.frameCount = 0;
            Time.frameDelta = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Animator.events.Clear();
            Physics2D.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Resources.cache.Clear();
            Social.Active = null;
            AudioListener.volume = 1f;
        }

        internal static bool Live(GameObject go)
        {
            return !go.isPrefab && !go.destroyed && suspend == 0;
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
            pendingOp = op;
        }

        static void LoadNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                throw new ArgumentException("No scene registered as " + name);
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT == null && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            ActiveSceneName = name;
            suspend++;
            try
            {
                build();
            }
            finally
            {
                suspend--;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT == null && go.active)
                {
                    Activate(go);
                }
            }
            SceneLoaded?.Invoke(name);
        }

        internal static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.RemoveAll(o => ReferenceEquals(o, go));
            foreach (Transform child in go.transform.children)
            {
                MakePrefab(child.go);
            }
        }

        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken)
            {
                return;
            }
            b.awoken = true;
            if (b is MonoBehaviour)
            {
                Message(b, "Awake", null);
            }
            if (!b.destroyed && b.enabledValue && !b.enableCalled && b.go.activeInHierarchy)
            {
                b.EngineEnable();
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (!b.awoken)
                {
                    Awaken(b);
                }
                else if (b.enabledValue && !b.enableCalled)
                {
                    b.EngineEnable();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.active && !child.go.destroyed)
                {
                    Activate(child.go);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.EngineDisable();
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(co => ReferenceEquals(co.owner, m));
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.active)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            GameObject go = o as GameObject;
            if (go != null)
            {
                bool live = Live(go);
                if (live && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                if (live)
                {
                    CallDestroy(go);
                }
                go.transform.parentT?.children.RemoveAll(c => ReferenceEquals(c, go.transform));
                go.transform.parentT = null;
                MarkDestroyed(go);
                return;
            }
            Component comp = o as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (comp != null)
            {
                if (comp is Behaviour b && b.enableCalled)
                {
                    b.EngineDisable();
                }
                if (comp is MonoBehaviour m)
                {
                    if (m.awoken)
                    {
                        Message(m, "OnDestroy", null);
                    }
                    StopCoroutines(co => ReferenceEquals(co.owner, m));
                }
                comp.go.components.RemoveAll(c => ReferenceEquals(c, comp));
            }
            o.destroyed = true;
        }

        static void CallDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && m.awoken && !m.destroyed)
                {
                    Message(m, "OnDestroy", null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                CallDestroy(child.go);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            objects.RemoveAll(o => ReferenceEquals(o, go));
            foreach (Transform child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.go);
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // Messages: found by name on the object's own classes, whatever their access, cached per type.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Message(object target, string name, object arg)
        {
            MethodInfo mi = FindMethod(target.GetType(), name);
            if (mi == null)
            {
                return false;
            }
            ParameterInfo[] ps = mi.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { pt.IsInstanceOfType(arg) ? arg : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            try
            {
                IEnumerator routine = mi.Invoke(target, args) as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool SendMessage(GameObject go, string name, object arg)
        {
            bool found = false;
            if (!go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && Message(c, name, arg))
                {
                    found = true;
                }
            }
            return found;
        }

        static void Broadcast(string name, object arg)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.awoken && !m.destroyed && go.activeInHierarchy)
                    {
                        Message(m, name, arg);
                    }
                }
            }
        }

        // A behaviour enabled during a pass (Update, ...) joins from the next one, as in Unity.
        static void CallAll(string name)
        {
            int p = ++pass;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.started && m.enabledValue && !m.destroyed && go.activeInHierarchy && m.enabledPass != p)
                    {
                        Message(m, name, null);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.awoken && !m.started && m.enabledValue && !m.destroyed && go.activeInHierarchy)
                    {
                        m.started = true;
                        Message(m, "Start", null);
                    }
                }
            }
        }

        static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => time + Eps >= i.due);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                if (i.rate < 0 || !i.target)
                {
                    invokes.Remove(i);
                }
                else
                {
                    i.due += i.rate;
                }
                if (!i.target)
                {
                    continue;
                }
                if (FindMethod(i.target.GetType(), i.method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                }
                else
                {
                    Message(i.target, i.method, null);
                }
            }
        }

        // Coroutines: null waits a frame, WaitForSeconds scaled time, a Coroutine/IEnumerator until it ends.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.FindAll(match))
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Resume(Coroutine co)
        {
            co.wait = null;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                foreach (Coroutine w in co.waiters)
                {
                    if (!w.done)
                    {
                        Resume(w);
                    }
                }
                return;
            }
            object y = co.routine.Current;
            if (y is IEnumerator nested)
            {
                y = StartCoroutine(co.owner, nested);
            }
            Coroutine child = y as Coroutine;
            if (child != null && !child.done)
            {
                co.wait = child;
                child.waiters.Add(co);
            }
            else if (y is WaitForSeconds w)
            {
                co.wait = w;
                co.resumeTime = time + w.seconds;
            }
            else if (y is AsyncOperation)
            {
                co.wait = y;
            }
            else
            {
                // Any other yielded value resumes on the next frame. Unity instead resumes
                // WaitForEndOfFrame at the end of the current frame and WaitForFixedUpdate after
                // the next FixedUpdate.
                co.resumeFrame = Time.frameCount + 1;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.wait is Coroutine)
                {
                    continue;
                }
                AsyncOperation op = co.wait as AsyncOperation;
                bool ready = op != null ? op.isDone : co.wait is WaitForSeconds ? time + Eps >= co.resumeTime : Time.frameCount >= co.resumeFrame;
                if (ready)
                {
                    Resume(co);
                }
            }
        }

        // Instantiate: copies the hierarchy and each component's fields, pointing references into the copy.
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An Object that is neither a GameObject nor a Component is only copied shallowly
                // here, so a list or array field stays shared with the original. Unity gives such
                // an asset's serialized fields to the new object as copies.
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.id = ++Object.nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root;
            suspend++;
            try
            {
                root = CloneTree(src, map, pairs);
                for (int i = 0; i < pairs.Count; i += 2)
                {
                    Component s = pairs[i], d = pairs[i + 1];
                    if (s is Transform st)
                    {
                        ((Transform)d).CopyLocal(st);
                    }
                    if (s is Behaviour sb)
                    {
                        ((Behaviour)d).enabledValue = sb.enabledValue;
                    }
                    CopyFields(s, d, map);
                }
                root.name = src.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }
                if (place)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                suspend--;
            }
            if (Live(root) && root.activeInHierarchy)
            {
                Activate(root);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject dst = new GameObject(src.name, false, src.transform is RectTransform);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.active = src.active;
            map[src] = dst;
            foreach (Component c in src.components)
            {
                Component n = c is Transform ? dst.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                {
                    n.go = dst;
                    dst.components.Add(n);
                }
                map[c] = n;
                pairs.Add(c);
                pairs.Add(n);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.go, map, pairs);
                cc.transform.parentT = dst.transform;
                dst.transform.children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field not marked NonSerialized is copied, including private
                    // fields without SerializeField. In Unity those unserialized fields keep the
                    // values from the new instance's own initializers instead of the original's
                    // values.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        f.SetValue(d, Remap(f.GetValue(s), map));
                    }
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object mapped;
            if (v == null || v is string)
            {
                return v;
            }
            if (map.TryGetValue(v, out mapped))
            {
                return mapped;
            }
            if (v is Object)
            {
                return v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum)
            {
                return v;
            }
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                Array n = (Array)a.Clone();
                map[v] = n;
                for (int i = 0; i < n.Length; i++)
                {
                    n.SetValue(Remap(a.GetValue(i), map), i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v)
                {
                    n.Add(Remap(e, map));
                }
                return n;
            }
            Delegate del = v as Delegate;
            if (del != null)
            {
                Delegate result = null;
                foreach (Delegate part in del.GetInvocationList())
                {
                    object target;
                    result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out target) ? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part);
                }
                return result;
            }
            bool system = t.Namespace != null && t.Namespace.StartsWith("System");
            if (!system && (t.IsValueType ? t.Assembly != typeof(Object).Assembly : t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object n = memberwiseClone.Invoke(v, null);
                if (!t.IsValueType)
                {
                    map[v] = n;
                }
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
