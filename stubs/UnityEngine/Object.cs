// Stand-in for the Unity engine's object model, not Unity's own code: objects and components, the
// Awake/Start/Update messages, transforms, and placeholder prefabs read from a Resources folder.
// One scene only; EngineHost.RunFrame is where the host program (the example, the tests) runs a frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool _destroyed;

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return _id; }

        // Unity's rule: a destroyed object compares equal to null.
        private static bool IsNull(Object o) { return (object)o == null || o._destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && _destroyed; }
        public override int GetHashCode() { return _id; }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once in this stub and sends no OnDisable or OnDestroy, unlike
            // Unity, which delays it until after the current Update loop and calls OnDestroy.
            if (IsNull(obj)) return;
            if (obj is GameObject go)
            {
                for (int i = go.transform.childCount - 1; i >= 0; --i)
                    Destroy(go.transform.GetChild(i).gameObject);
                go.transform.SetParent(null);
                foreach (Component c in go._components) c._destroyed = true;
                EngineHost.Unregister(go);
            }
            else if (obj is Component c)
            {
                c.gameObject._components.Remove(c);
            }
            obj._destroyed = true;
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Destroy(obj); }

        // There is one scene here and it is never unloaded, so every object already outlives it.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            // Inactive objects are searched too in this stub, unlike Unity, whose FindObjectOfType
            // skips inactive ones.
            foreach (GameObject go in EngineHost.Objects)
                foreach (Component c in go._components)
                    if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only placeholder prefabs can be cloned here; Unity clones any object.
            if (original is GameObject go && go._prefab.HasValue)
                return (T)(Object)Prefabs.Build(go.name, go._prefab.Value);
            throw new NotSupportedException("only placeholder prefabs from Resources can be instantiated here");
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal System.Text.Json.JsonElement? _prefab;
        private bool _active = true;

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = (Transform)AddComponentQuietly(typeof(Transform));
            if (inScene) EngineHost.Register(this);
        }

        public bool activeSelf { get { return _active; } }
        internal bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable, and Awake on
        /// first activation.
        /// </summary>
        public void SetActive(bool value) { _active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentQuietly(type);
            // Awake is the only message sent in this stub; Unity also sends OnEnable.
            EngineHost.Send(c, "Awake");
            return c;
        }

        internal Component AddComponentQuietly(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t) return t;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool _started;
    }

    /// <summary>Position and scale follow the parent; rotation is kept but does not turn children.</summary>
    public class Transform : Component
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Transform parent { get { return _parent; } }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        private Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
        }

        /// <summary>Keeps the world position and scale, as Unity does by default.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            if (_parent != null) _parent._children.Remove(this);
            _parent = parent;
            if (parent != null) parent._children.Add(this);
            position = worldPosition;
            localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
        }

        internal Transform FindInChildren(string childName)
        {
            if (gameObject.name == childName) return this;
            foreach (Transform child in _children)
            {
                Transform found = child.FindInChildren(childName);
                if (found != null) return found;
            }
            return null;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        }
    }

    /// <summary>The host's side of the engine: the scene's objects and the frame loop.</summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Objects { get { return _objects.ToArray(); } }
        internal static void Register(GameObject go) { _objects.Add(go); }
        internal static void Unregister(GameObject go) { _objects.Remove(go); }

        /// <summary>Runs one frame: Start for scripts that have not started, then Update, on active objects.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            // Only Start and Update are sent in this stub, unlike Unity, which also runs
            // FixedUpdate, LateUpdate and coroutines each frame.
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in _objects.ToArray())
                foreach (Component c in go._components)
                    if (c is MonoBehaviour mb) scripts.Add(mb);
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb._started || mb._destroyed || !mb.gameObject.activeInHierarchy) continue;
                mb._started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in scripts)
                if (mb._started && !mb._destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Update");
        }

        /// <summary>Destroys every object and sets the clock back to zero, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray()) Object.Destroy(go);
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
        }

        internal static void Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            // The script's exception is rethrown here and ends the frame, unlike Unity, which logs
            // it and goes on with the other scripts.
            try { method?.Invoke(target, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
