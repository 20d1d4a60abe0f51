// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. Objects, game objects, components, transforms, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (other as Object);
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the frame (OnDisable, OnDestroy, then gone).</summary>
        public static void Destroy(Object obj) { Engine.MarkDestroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            if (Dead(target)) return;
            if (target is Component) ((Component)target).gameObject.keepOnLoad = true;
            else target.keepOnLoad = true;
        }
        public static Object Instantiate(Object original) { return Engine.Copy(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy(original, position, rotation); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> all = new List<Object>(Engine.FindAll(type));
            Object[] arr = (Object[])Array.CreateInstance(type, all.Count);
            for (int i = 0; i < arr.Length; i++) arr[i] = all[i];
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>A new active root object of the current scene.</summary>
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            if (components != null) foreach (Type t in components) AddComponent(t);
        }

        internal void SetActiveRaw(bool v) { _activeSelf = v; }

        public void SetActive(bool value)
        {
            // Setting active on a destroyed object throws InvalidOperationException in this stub,
            // where Unity throws MissingReferenceException with this message.
            if (destroyed) throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) { if (now) Engine.ActivateTree(this); else Engine.DeactivateTree(this); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>Adds the [RequireComponent] types first; Awake and OnEnable run now if active in the hierarchy.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && !rc.type.IsAbstract && GetComponent(rc.type) == null) AddComponent(rc.type);
            Component c = AddRaw(type);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }
        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.order = Engine.nextOrder++;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public T GetComponentInChildren<T>()
        {
            foreach (Component c in Engine.InChildren(this, typeof(T))) return (T)(object)c;
            return default(T);
        }
        public T[] GetComponentsInChildren<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in Engine.InChildren(this, typeof(T))) l.Add((T)(object)c);
            return l.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>Calls the method on every MonoBehaviour of this object (not on inactive objects).</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Engine.Message(c, methodName, value, value != null)) found = true;
            if (!found) Engine.Report("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>"A" anywhere, or a path "A/B/C" ("/A/B" from a root); active objects only.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (fromRoot && go.transform.parent != null) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Child(parts[i], true);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        internal long order;
        internal bool awoken, live, startDone;

        public GameObject gameObject { get { return _go; } internal set { _go = value; } }
        public Transform transform { get { return _go == null ? null : _go.transform; } }
        public override string name { get { return _go == null ? "" : _go.name; } set { if (_go != null) _go.name = value; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public Component GetComponent(string type) { return _go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { _go.SendMessage(methodName); }

        // Engine hooks (built-in components override these; MonoBehaviour sends the messages).
        internal virtual bool EnabledFlag { get { return true; } }
        internal virtual void OnAwakeHook() { }
        internal virtual void OnEnableHook() { }
        internal virtual void OnDisableHook() { }
        internal virtual void OnDestroyHook() { }
        /// <summary>Copies the built-in state of another component of the same type (Instantiate).</summary>
        internal virtual void CopyFrom(Component src, Func<object, object> map) { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>OnEnable / OnDisable run only when the state really changes on an active object.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (destroyed || _go == null || !_go.activeInHierarchy || !awoken) return;
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }
        internal void SetEnabledRaw(bool v) { _enabled = v; }
        internal override bool EnabledFlag { get { return _enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void OnAwakeHook() { Engine.Message(this, "Awake", null, false); }
        internal override void OnEnableHook() { Engine.Message(this, "OnEnable", null, false); }
        internal override void OnDisableHook() { Engine.Message(this, "OnDisable", null, false); }
        internal override void OnDestroyHook() { Engine.Message(this, "OnDestroy", null, false); }

        /// <summary>Runs the routine to its first yield now.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = Engine.Invoke(this, methodName, value, value != null, true) as IEnumerator;
            if (e == null) { Engine.Report("Coroutine '" + methodName + "' couldn't be started on " + name); return null; }
            return StartCoroutine(e);
        }
    }

    public sealed class Transform : Component
    {
        Vector3 lpos, leuler, lscale = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        internal static float Norm(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            if (a >= 360f) a -= 360f;
            return a + 0f;
        }
        internal static Vector3 Norm(Vector3 e) { return new Vector3(Norm(e.x), Norm(e.y), Norm(e.z)); }
        bool Flat { get { return leuler.x == 0 && leuler.y == 0; } }
        bool ChainFlat { get { return Flat && (_parent == null || _parent.ChainFlat); } }

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        public Vector3 localEulerAngles { get { return Norm(leuler); } set { leuler = value; } }
        /// <summary>
        /// localRotation is internal in this stub, while Unity's Transform exposes localRotation as
        /// a public property that scripts can read and set.
        /// </summary>
        internal Quaternion localRotation { get { return Quaternion.Euler(leuler); } set { leuler = value.ToEuler(); } }
        /// <summary>
        /// lossyScale is internal in this stub, while Unity's Transform exposes lossyScale as a
        /// public read-only property.
        /// </summary>
        internal Vector3 lossyScale { get { return _parent == null ? lscale : Vector3.Scale(_parent.lossyScale, lscale); } }

        public Vector3 position
        {
            get { return _parent == null ? lpos : _parent.TransformPoint(lpos); }
            set { lpos = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { if (_parent == null) localRotation = value; else localRotation = _parent.rotation.Inverse() * value.Normalized(); }
        }
        /// <summary>World euler angles, read back in [0,360).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                if (ChainFlat) { float z = 0; for (Transform t = this; t != null; t = t._parent) z += t.leuler.z; return new Vector3(0, 0, Norm(z)); }
                return rotation.ToEuler();
            }
            set
            {
                if (_parent == null) leuler = value;
                else if (_parent.ChainFlat && value.x == 0 && value.y == 0) leuler = new Vector3(0, 0, value.z - _parent.eulerAngles.z);
                else rotation = Quaternion.Euler(value);
            }
        }
        /// <summary>Adds to the local rotation.</summary>
        public void Rotate(Vector3 eulers) { leuler = leuler + eulers; }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lpos + (Flat && leuler.z == 0 ? Vector3.Scale(lscale, p) : localRotation.Rotate(Vector3.Scale(lscale, p)));
            return _parent == null ? q : _parent.TransformPoint(q);
        }
        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 q = _parent == null ? w : _parent.InverseTransformPoint(w);
            q = q - lpos;
            if (!(Flat && leuler.z == 0)) q = localRotation.Inverse().Rotate(q);
            return new Vector3(Div(q.x, lscale.x), Div(q.y, lscale.y), Div(q.z, lscale.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || Dead(p) && !ReferenceEquals(p, null)) return;
            for (Transform a = p; a != null; a = a._parent) if (a == this) return;
            if (p == _parent) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale, we = eulerAngles; Quaternion wr = rotation; bool flat = ChainFlat;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                if (flat && (p == null || p.ChainFlat)) eulerAngles = we; else rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (was != now) { if (now) Engine.ActivateTree(gameObject); else Engine.DeactivateTree(gameObject); }
        }
        internal void SetParentRaw(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
        /// where Unity throws a UnityException reporting that the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>A child by name or by path "a/b"; inactive children too.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/')) { t = t.Child(part, false); if (t == null) return null; }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        /// <summary>True for p itself and for anything below it.</summary>
        public bool IsChildOf(Transform p) { for (Transform a = this; a != null; a = a._parent) if (a == p) return true; return false; }
        internal Transform Child(string name, bool activeOnly)
        {
            foreach (Transform c in children)
                if (!c.destroyed && c.gameObject.name == name && (!activeOnly || c.gameObject.activeInHierarchy)) return c;
            return null;
        }

        internal void CopyLocal(Transform src) { lpos = src.lpos; leuler = src.leuler; lscale = src.lscale; }
        internal void SetLocalEulerRaw(Vector3 e) { leuler = e; }
    }

    // ---- coroutines and yield instructions ----
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal Coroutine() { }

        internal bool Ready()
        {
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            // Any other yielded value, WaitForEndOfFrame included, resumes only on a later frame
            // in this stub, while Unity resumes a routine that yields WaitForEndOfFrame at the end
            // of the same frame.
            return Engine.frame > waitFrame;
        }
        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.ReportException(e); done = true; return; }
            if (!more) { done = true; return; }
            object y = routine.Current;
            wait = null; waitFrame = Engine.frame;
            if (y is IEnumerator) wait = Engine.StartRoutine(owner, (IEnumerator)y);
            else if (y is Coroutine || y is AsyncOperation) wait = y;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int createdFrame;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        bool allow = true;
        internal int allowFrame;
        /// <summary>While false the load waits at progress 0.9; once true, the scene activates on the next frame.</summary>
        public bool allowSceneActivation
        {
            get { return allow; }
            set { if (value && !allow) allowFrame = Engine.frame; allow = value; }
        }
        internal AsyncOperation() { }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
