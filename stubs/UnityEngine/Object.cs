// Plain stand-in for the engine's object model (UnityEngine), not the engine itself: GameObjects,
// components, destruction, and the MonoBehaviour messages and coroutines that Loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        private static Object Live(Object o) => o is null || o.destroyed ? null : o;

        /// <summary>Destroys at once: a component gets OnDestroy, a GameObject takes its children and components with it.</summary>
        public static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is GameObject go) go.DestroyAll();
            else if (o is Component c) c.gameObject.Remove(c);
            o.destroyed = true;
        }

        /// <summary>There are no scenes, so nothing is unloaded.</summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T[] FindObjectsOfType<T>() where T : Object
            => Loop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            components.Add(transform);
            Loop.Objects.Add(this);
        }

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { active = value; }

        /// <summary>Awake runs at once when the GameObject is active; an inactive one runs none.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour m) Loop.Send(m, "Awake");
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => Tree().OfType<T>().FirstOrDefault();

        /// <summary>Its own components, then its children's, depth first.</summary>
        internal IEnumerable<Component> Tree() => components.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        internal void Remove(Component c)
        {
            if (c is MonoBehaviour m && m.awoken) Loop.Send(m, "OnDestroy");
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyAll()
        {
            foreach (Transform child in transform.children.ToArray()) Destroy(child.gameObject);
            foreach (Component c in components.ToArray()) Remove(c);
            transform.SetParent(null, true);
            Loop.Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.Tree().OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }

        /// <summary>What the screen shows of this component, or null when it draws nothing.</summary>
        internal virtual string Shown => null;
    }

    /// <summary>Positions are world positions; a parent only groups its children.</summary>
    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Loop.StartRoutine(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    /// <summary>
    /// The stand-in's frame driver: the host calls Step once a frame. A frame is 0.02 s: the clock,
    /// then Start for new behaviours, FixedUpdate, Update, coroutines and LateUpdate.
    /// </summary>
    public static class Loop
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator body, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the message method of that name, whatever its access; exceptions are printed, as the engine logs them.</summary>
        internal static void Send(MonoBehaviour m, string message)
        {
            if (message == "Awake") m.awoken = true;
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
            {
                for (Type t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(m.GetType(), message)] = method;
            }
            try { method?.Invoke(m, null); }
            catch (TargetInvocationException e) { Console.WriteLine($"[engine] {m.GetType().Name}.{message}: {e.InnerException}"); }
        }

        /// <summary>Runs the coroutine to its first yield at once, as the engine does.</summary>
        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext()) routines.Add((owner, body, Until(body.Current)));
        }

        /// <summary>A plain yield waits for the next frame, WaitForSeconds for its time.</summary>
        private static float Until(object yielded) => Time.time + (yielded is WaitForSeconds w ? w.seconds : FrameTime / 2f);

        public static void Step()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            Time.unscaledTime = Time.time;
            Time.deltaTime = FrameTime;
            Input.NextFrame();
            List<MonoBehaviour> live = Objects.ToArray().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour m in live)
                if (!m.started && m.isActiveAndEnabled) { m.started = true; Send(m, "Start"); }
            Send(live, "FixedUpdate");
            Send(live, "Update");
            RunRoutines();
            Send(live, "LateUpdate");
        }

        private static void Send(List<MonoBehaviour> live, string message)
        {
            foreach (MonoBehaviour m in live)
                if (m.started && m.isActiveAndEnabled) Send(m, message);
        }

        private static void RunRoutines()
        {
            foreach (var r in routines.ToArray())
            {
                int i = routines.IndexOf(r);
                // A coroutine ends with its behaviour.
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) routines.RemoveAt(i);
                else if (Time.time < r.until) continue;
                else if (r.body.MoveNext()) routines[i] = (r.owner, r.body, Until(r.body.Current));
                else routines.RemoveAt(i);
            }
        }

        /// <summary>What the screen shows now: each visible drawing component with its name and position, and its scale when not 1; nothing under a disabled canvas.</summary>
        public static IEnumerable<string> Visible()
            => Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => c.Shown != null && (!(c is Behaviour b) || b.enabled) && (!(c.GetComponentInParent<Canvas>() is Canvas k) || k.enabled))
                .Select(c => $"{c.GetType().Name} '{c.name}' at {c.transform.position}: {c.Shown}"
                    + ((c.transform.localScale - Vector3.one).sqrMagnitude > 0f ? $", scale {c.transform.localScale}" : ""));
    }
}
