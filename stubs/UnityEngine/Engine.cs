// Stand-in for the Unity engine: objects, components, the life cycle and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    // The host's handle on the engine: it registers the scene builder, sets the input and runs the frames.
    public static class Engine
    {
        public static readonly HashSet<string> Held = new();  // keys and mouse buttons held, named as in binding paths
        public static Vector2 MouseDelta;
        public static float Scroll;
        public static Action<int> BuildScene;
        public static readonly List<GameObject> Objects = new();
        internal static HashSet<string> lastHeld = new();
        internal static readonly List<InputActionAsset> assets = new();
        internal static readonly List<Coroutine> routines = new();
        internal static int activeScene, pendingScene = -1;
        static List<MonoBehaviour> waking;  // set while a scene is built: Awake and OnEnable wait for its end

        static List<MonoBehaviour> Behaviours() => Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

        static void Run(string message)
        {
            foreach (var b in Behaviours())
                if (b != null && b.gameObject.activeSelf)
                    b.Send(message);
        }

        /// <summary>
        /// No FixedUpdate is sent, unlike Unity.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene >= 0)
                Load();
            Time.frameCount++;
            foreach (var asset in assets)
                asset.Tick();
            foreach (var b in Behaviours())
                if (b != null && b.gameObject.activeSelf && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            Run("Update");
            foreach (var routine in routines.ToList())
                routine.Step();
            Run("LateUpdate");
            lastHeld = new HashSet<string>(Held);
            MouseDelta = default;
            Scroll = 0;
        }

        static void Load()
        {
            foreach (var o in Objects.Where(o => !o.keep).ToList())
                Object.Destroy(o);
            activeScene = pendingScene;
            pendingScene = -1;
            waking = new List<MonoBehaviour>();
            BuildScene(activeScene);
            var built = waking.Distinct().ToList();
            waking = null;
            built.ForEach(Wake);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (waking != null)
                waking.Add(b);
            else if (b != null && b.gameObject.activeSelf)
            {
                if (!b.awake)
                {
                    b.awake = true;
                    b.Send("Awake");
                }
                b.Send("OnEnable");
            }
        }

        // Quit: OnDisable for all, then a fresh engine with its prefs read anew.
        public static void Quit()
        {
            foreach (var o in Objects.ToList())
                Object.Destroy(o);
            routines.Clear();
            assets.Clear();
            Held.Clear();
            lastHeld.Clear();
            pendingScene = -1;
            Time.frameCount = 0;
            PlayerPrefs.store = null;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at one sixtieth of a second, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => frameCount / 60f;
    }

    public class Object
    {
        internal bool destroyed;
        /// <summary>
        /// Every object keeps its own name here, so a component's name is separate from its
        /// GameObject's; in Unity a component's name is its GameObject's name.
        /// </summary>
        public string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject is destroyed here, at once and with no OnDestroy; Unity also destroys
        /// components, does so at the end of the frame and sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is not GameObject go || go.destroyed)
                return;
            var components = go.GetComponents<Component>();
            if (go.activeSelf)
                foreach (var b in go.GetComponents<MonoBehaviour>())
                    if (b.awake)
                        b.Send("OnDisable");
            go.destroyed = true;
            foreach (var c in components)
                c.destroyed = true;
            Engine.Objects.Remove(go);
        }

        /// <summary>
        /// A component passed here throws on the cast, unlike Unity, which keeps that component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public enum PrimitiveType { Capsule }

    public class GameObject : Object
    {
        readonly List<Component> components = new();
        internal bool keep;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour b)
                Engine.Wake(b);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = value;
            foreach (var b in GetComponents<MonoBehaviour>())
                if (value)
                    Engine.Wake(b);
                else if (b.awake)
                    b.Send("OnDisable");
        }

        /// <summary>
        /// A message that no behaviour receives is dropped without a word, unlike Unity, whose
        /// default logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in GetComponents<MonoBehaviour>())
                b.Send(methodName, value);
        }

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        /// <summary>
        /// Unity gives a capsule a MeshFilter, a MeshRenderer and a CapsuleCollider; this stub adds
        /// only a plain Collider and Renderer.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<Collider>();
            go.AddComponent<Renderer>();
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.routines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        // Messages are private methods found by name; an exception is logged and the frame goes on.
        internal void Send(string message, object arg = null)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int frame;
        float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) => (this.owner, this.routine) = (owner, routine);

        internal void Step()
        {
            if (owner == null || !owner.gameObject.activeSelf)
                Engine.routines.Remove(this);
            else if (Time.frameCount > frame && Time.time >= until - 1e-4f)
                Advance();
        }

        internal void Advance()
        {
            if (!routine.MoveNext())
            {
                Engine.routines.Remove(this);
                return;
            }
            frame = Time.frameCount;
            until = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
