// Stand-in for the Unity engine: the components, the old Input, PlayerPrefs, Screen and the other modules the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class Space : Attribute { public Space(float height) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

    // No parenting: local equals world.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles => rotation.eulerAngles;
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) => (this.position, this.rotation) = (position, rotation);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class RectTransform : Component
    {
        public Rect rect;
        public Vector2 offsetMin, offsetMax;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    // The ground is the plane y = 0.
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            if (!enabled)
                return;
            var next = transform.position + motion;
            isGrounded = next.y <= 0;
            if (isGrounded)
                next.y = 0;
            velocity = (next - transform.position) / Time.deltaTime;
            transform.position = next;
        }
    }

    public class Material
    {
        public Color color = new(1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new();
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }

    public class CanvasRenderer : Component { }

    // No sound: a source plays from Play until Stop.
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class Texture2D : Object { }

    public enum KeyCode { V, Space, LeftControl }

    // The old Input reads the keyboard and mouse state that the host sets.
    public static class Input
    {
        static readonly string[] keyNames = { "v", "space", "leftCtrl" };
        static float Key(string key) => Engine.Held.Contains(key) ? 1 : 0;
        public static bool GetKey(KeyCode key) => Engine.Held.Contains(keyNames[(int)key]);
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Engine.lastHeld.Contains(keyNames[(int)key]);
        /// <summary>
        /// Only button 0 is tracked: any other button gives false, unlike Unity, which reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.Held.Contains("leftButton") && !Engine.lastHeld.Contains("leftButton");
        public static bool GetMouseButtonUp(int button) => button == 0 && !Engine.Held.Contains("leftButton") && Engine.lastHeld.Contains("leftButton");

        /// <summary>
        /// Values are raw -1, 0 or 1 from W, A, S and D, with no smoothing and no arrow keys, and
        /// an unknown axis gives 0, where Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => Key("d") - Key("a"),
            "Vertical" => Key("w") - Key("s"),
            "Mouse X" => Engine.MouseDelta.x,
            "Mouse Y" => Engine.MouseDelta.y,
            "Mouse ScrollWheel" => Engine.Scroll,
            _ => 0
        };
    }

    // Kept in the JSON file that PLAYERPREFS names, else playerprefs.json; read at first use, written on Save.
    public static class PlayerPrefs
    {
        internal record Store(Dictionary<string, float> Float, Dictionary<string, int> Int, Dictionary<string, string> String);
        /// <summary>
        /// Engine.Quit drops this store without writing it, unlike Unity, which saves prefs on
        /// quit.
        /// </summary>
        internal static Store store;
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
        static Store Prefs => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new(new(), new(), new());

        public static float GetFloat(string key, float defaultValue = 0) => Prefs.Float.GetValueOrDefault(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.Int.GetValueOrDefault(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Prefs.String.GetValueOrDefault(key, defaultValue);
        public static void SetFloat(string key, float value) => Prefs.Float[key] = value;
        public static void SetInt(string key, int value) => Prefs.Int[key] = value;
        public static void SetString(string key, string value) => Prefs.String[key] = value;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }

    // Set by the host.
    public static class Screen
    {
        /// <summary>
        /// Settable here for the host; in Unity these are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Rect safeArea { get; set; } = new(0, 0, 1920, 1080);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    // The host registers the builder (Engine.BuildScene); a loaded scene is built between this frame and the next.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new() { buildIndex = Engine.activeScene };
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Audio
{
    // Keeps named floats.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new();

        /// <summary>
        /// Any name is kept and true returned, unlike Unity, which returns false for a name that is
        /// not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new(1, 1, 1);
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class CanvasScaler : Component
    {
        public Vector2 referenceResolution;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component { }
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color = new(1, 1, 1);
    }
}
