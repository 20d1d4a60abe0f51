// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code.
// Engine is the HOST SIDE of the stand-in: the example host and the tests register scenes and
// resources, step frames and deliver device messages through it. The rest of this file holds the
// engine's bookkeeping (lifecycle, messages, coroutines, destruction, Instantiate, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        // ---------------- host side ----------------
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Immediate: destroys the roots not kept by DontDestroyOnLoad, runs the builder, sets Application.loadedLevelName.</summary>
        public static void LoadScene(string name) { LoadNow(name); }

        public static void AddResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>One frame: input edges, pending Starts, Update, Starts again, coroutines, LateUpdate, OnGUI, due clip
        /// events, audio/particles/animators, scene activation, destruction.</summary>
        public static void Tick(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            GUI.drawn.Clear();
            RunStarts();
            CallAll("Update");
            RunStarts();    // objects created or enabled during Update start in the same frame
            RunCoroutines();
            CallAll("LateUpdate");
            CallAll("OnGUI");
            RunClipEvents();
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                if (c is AudioSource) ((AudioSource)c).Advance(seconds);
                else if (c is ParticleSystem && c.live) ((ParticleSystem)c).Advance(Time.deltaTime);
                else if (c is Animator && c.live) ((Animator)c).Advance(Time.deltaTime);
            }
            RunLoads();
            ProcessDestroys();
        }

        /// <summary>Calls the message (with arg, or none when arg is null) on every MonoBehaviour of every active object.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy) Message(c, message, arg, arg != null);
        }

        /// <summary>For tests: forgets everything (no messages), clears scenes, resources, time, input,
        /// keyboard and logs; PlayerPrefs reloaded from PlayerPrefs.path.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); coroutines.Clear(); destroyQueue.Clear();
            scenes.Clear(); resources.Clear(); loads.Clear(); clipEvents.Clear(); reported.Clear();
            frame = 0; nextOrder = 0;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Input.Reset();
            Screen.width = 640; Screen.height = 960;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.loadedLevelName = "";
            Application.targetFrameRate = -1;
            Application.openedURLs.Clear();
            AudioSource.started.Clear();
            GUI.drawn.Clear(); GUI.color = Color.white;
            TouchScreenKeyboard.current = null;
            PlayerPrefs.Reload();
        }

        /// <summary>Live root objects in creation order.</summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in objects) if (!g.destroyed && g.transform.parent == null) l.Add(g);
            return l;
        }

        // ---------------- bookkeeping ----------------
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static long nextOrder;
        internal static int frame;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        class ClipEvent { public Animator animator; public string function; public float due; }
        static readonly List<ClipEvent> clipEvents = new List<ClipEvent>();
        static readonly HashSet<string> reported = new HashSet<string>();

        internal static void Report(string msg)
        {
            // Each distinct message goes to standard error only once until Engine.Reset, whereas
            // Unity logs every time it occurs.
            if (reported.Add(msg)) Console.Error.WriteLine(msg);
        }
        /// <summary>A script's exception: printed once (with its stack), and the frame goes on.</summary>
        internal static void ReportException(Exception e)
        {
            string st = e.StackTrace ?? "";
            int nl = st.IndexOf('\n');
            string key = e.GetType().FullName + ": " + e.Message + " @" + (nl < 0 ? st : st.Substring(0, nl));
            // An exception is printed once for each type, message and top stack line, so a script
            // that throws every frame prints a single trace here, where Unity logs it each time.
            if (reported.Add(key)) Console.Error.WriteLine(e.ToString());
        }

        // ---- lifecycle ----
        internal static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                c.OnAwakeHook();
                if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            }
            if (c.EnabledFlag && !c.live) { c.live = true; c.OnEnableHook(); }
        }
        internal static void Deactivate(Component c)
        {
            if (c.live) { c.live = false; c.OnDisableHook(); }
        }
        static void Subtree(GameObject g, List<GameObject> into, bool activeOnly)
        {
            if (g.destroyed || (activeOnly && !g.activeSelf)) return;
            into.Add(g);
            foreach (Transform t in g.transform.children.ToArray()) Subtree(t.gameObject, into, activeOnly);
        }
        internal static void ActivateTree(GameObject root)
        {
            List<GameObject> l = new List<GameObject>();
            Subtree(root, l, true);
            foreach (GameObject g in l)
                foreach (Component c in g.components.ToArray())
                    if (g.activeInHierarchy) Activate(c);
        }
        internal static void DeactivateTree(GameObject root)
        {
            List<GameObject> l = new List<GameObject>();
            Subtree(root, l, false);
            foreach (GameObject g in l)
                foreach (Component c in g.components.ToArray())
                {
                    StopRoutines(c);
                    Deactivate(c);
                }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if (best == null || (n == 1) == withArg) best = m;
                }
                if (best != null) { found = best; break; }
            }
            methodCache[key] = found;
            return found;
        }
        /// <summary>Calls the named method if the object has one; returns whether it had one.</summary>
        internal static bool Message(Component c, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, withArg);
            if (m == null) return false;
            CallMethod(c, m, arg);
            return true;
        }
        internal static object Invoke(Component c, string name, object arg, bool withArg, bool report)
        {
            MethodInfo m = FindMethod(c.GetType(), name, withArg);
            if (m == null) { if (report) Report("No method '" + name + "' on " + c.GetType().Name); return null; }
            return CallMethod(c, m, arg);
        }
        static object CallMethod(Component c, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                args = new object[] { arg };
            }
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { ReportException(e.InnerException ?? e); }
            catch (ArgumentException e) { ReportException(e); }
            return null;
        }
        static void CallAll(string msg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && c.startDone && c.live && !c.destroyed) Message(c, msg, null, false);
        }
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.startDone || !c.live || c.destroyed) continue;
                    c.startDone = true;
                    any = true;
                    IEnumerator e = Invoke(c, "Start", null, false, false) as IEnumerator;
                    if (e != null) StartRoutine((MonoBehaviour)c, e);
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (Object.Dead(owner) || !owner.gameObject.activeInHierarchy)
            {
                Report("Coroutine couldn't be started because the the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            c.Step();
            return c;
        }
        static void StopRoutines(Component owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
        }
        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (Object.Dead(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- clip events ----
        internal static void ScheduleClipEvent(Animator a, string function, float seconds)
        {
            clipEvents.Add(new ClipEvent { animator = a, function = function, due = Time.time + seconds });
        }
        static void RunClipEvents()
        {
            foreach (ClipEvent e in clipEvents.ToArray())
            {
                if (Time.time + 1e-5f < e.due) continue;
                clipEvents.Remove(e);
                if (!Object.Dead(e.animator) && e.animator.gameObject.activeInHierarchy) e.animator.gameObject.SendMessage(e.function);
            }
        }

        // ---- finding ----
        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.activeInHierarchy) yield return g;
                if (type == typeof(GameObject)) yield break;
            }
            foreach (Component c in components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) yield return c;
        }
        internal static IEnumerable<Component> InChildren(GameObject root, Type type)
        {
            List<GameObject> l = new List<GameObject>();
            if (!root.activeInHierarchy) yield break;
            Subtree(root, l, true);
            foreach (GameObject g in l)
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        // ---- destruction ----
        internal static void MarkDestroy(Object o)
        {
            if (Object.Dead(o) || destroyQueue.Contains(o)) return;
            destroyQueue.Add(o);
        }
        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] now = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in now) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }
        static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o) || dying.Contains(o)) return;
            if (o is GameObject)
            {
                GameObject g = (GameObject)o;
                dying.Add(g);
                if (g.activeInHierarchy) DeactivateTree(g);
                List<GameObject> l = new List<GameObject>();
                Subtree(g, l, false);
                foreach (GameObject x in l)
                    foreach (Component c in x.components.ToArray())
                    {
                        StopRoutines(c);
                        if (c.awoken && !c.destroyed) { c.awoken = false; c.OnDestroyHook(); }
                    }
                foreach (GameObject x in l) { foreach (Component c in x.components) c.destroyed = true; x.destroyed = true; }
                g.transform.SetParentRaw(null);
                dying.Remove(g);
            }
            else if (o is Component)
            {
                Component c = (Component)o;
                if (c is Transform) { Report("Can't destroy Transform component of '" + c.name + "'."); return; }
                dying.Add(c);
                StopRoutines(c);
                Deactivate(c);
                if (c.awoken) c.OnDestroyHook();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                dying.Remove(c);
            }
            else o.destroyed = true;
        }

        // ---- scenes ----
        internal static AsyncOperation QueueLoad(string name)
        {
            AsyncOperation op = new AsyncOperation { scene = name, createdFrame = frame, allowFrame = frame };
            loads.Add(op);
            return op;
        }
        static void RunLoads()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.progress < 0.9f) { if (frame > op.createdFrame) op.progress = 0.9f; continue; }
                if (!op.allowSceneActivation || frame <= op.allowFrame) continue;
                loads.Remove(op);
                if (LoadNow(op.scene)) { op.progress = 1f; op.isDone = true; }
            }
        }
        static bool LoadNow(string name)
        {
            Action build;
            if (name == null || !scenes.TryGetValue(name, out build))
            {
                Report("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            foreach (GameObject g in Roots()) if (!g.keepOnLoad) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            Application.loadedLevelName = name;
            build();
            return true;
        }

        // ---- Instantiate ----
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
            if (src == null)
            {
                Object clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                clone.name = original.name + "(Clone)";
                clone.keepOnLoad = false;
                return clone;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position ?? src.transform.position;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            else root.transform.eulerAngles = src.transform.eulerAngles;
            Func<object, object> remap = o => { object m; return o != null && map.TryGetValue(o, out m) ? m : o; };
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
            {
                Component s = kv.Key as Component, d = kv.Value as Component;
                if (s == null || s is Transform) continue;
                if (s is Behaviour) ((Behaviour)d).SetEnabledRaw(((Behaviour)s).enabled);
                d.CopyFrom(s, remap);
                if (s is MonoBehaviour) CopyFields(s, d, s.GetType(), typeof(MonoBehaviour), map, 0);
            }
            if (root.activeInHierarchy) ActivateTree(root);
            return original is GameObject ? root : (Object)map[original];
        }
        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(s.name);
            g.layer = s.layer;
            g.SetActiveRaw(s.activeSelf);
            map[s] = g; map[s.transform] = g.transform;
            g.transform.CopyLocal(s.transform);
            if (parent != null) g.transform.SetParentRaw(parent);
            foreach (Component c in s.components.ToArray())
                if (!(c is Transform) && !c.destroyed) map[c] = g.AddRaw(c.GetType());
            foreach (Transform t in s.transform.children.ToArray())
                if (!t.destroyed) CopyTree(t.gameObject, g.transform, map);
            return g;
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }
        static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }
        static void CopyFields(object s, object d, Type type, Type stop, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && Copyable(f.FieldType)) f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
        }
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (t.IsArray)
            {
                Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (depth >= 7) return null;
            object o;
            try { o = Activator.CreateInstance(t, true); }
            catch (Exception) { o = RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, o, t, typeof(object), map, depth + 1);
            return o;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>The host's step times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static bool prev, held, down, up;
        /// <summary>Host-set pointer position (pixels, y up from the bottom).</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>Host-set: mouse button 0 held. The engine derives the edges at the start of each Tick.</summary>
        public static bool mouseHeld { get; set; }
        internal static void BeginFrame() { held = mouseHeld; down = held && !prev; up = !held && prev; prev = held; }
        internal static void Reset() { prev = held = down = up = false; mouseHeld = false; mousePosition = Vector3.zero; }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which counts the fingers on the screen; game code
        /// that reads touches sees none, so input reaches it only through the mouse calls driven by
        /// mouseHeld and mousePosition.
        /// </summary>
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// A new empty array every time here, where Unity returns the current touches.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
        /// <summary>
        /// Only button 0 can be held in this stub; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        /// <summary>"Fire1" is mouse button 0 going down.</summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && down; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where Screen.width and height are read-only; the host's
        /// screen command sets them, and Engine.Reset restores 640 by 960.
        /// </summary>
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 960;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>Host-set; a desktop player by default.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Every OpenURL, for the host to print.</summary>
        public static List<string> openedURLs { get; } = new List<string>();
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName); }
        /// <summary>
        /// Only records the address for the host to print; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
    }

    public static class Resources
    {
        /// <summary>What the host registered under that path, else null.</summary>
        public static Object Load(string path)
        {
            Object o;
            return Engine.resources.TryGetValue(path, out o) ? o : null;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub; Unity returns true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        /// <summary>
        /// Writes to standard error instead of Unity's console and log file.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }
}
