// Stand-in for Unity's Input System package: the actions asset read from its JSON, its actions fed each frame
// from the keyboard and mouse state that the host sets, and binding overrides saved and loaded as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.InputSystem.Layouts { class Unused { } }

namespace UnityEngine.InputSystem
{
    public class InputBinding
    {
        public string name, path, action, overridePath;
    }

    public class InputAction
    {
        public string name;
        internal List<InputBinding> bindings;
        Vector2 value;
        int pressedFrame = -1;

        public event Action<CallbackContext> performed, canceled;

        public bool WasPressedThisFrame() => pressedFrame == Time.frameCount;

        // A button's value is (1, 0) while a bound key is held; a 2DVector sums its parts, <Mouse>/delta the mouse delta.
        internal void Tick()
        {
            var now = Vector2.zero;
            foreach (var binding in bindings)
            {
                var path = binding.overridePath ?? binding.path;
                var control = path[(path.IndexOf('/') + 1)..];
                if (control == "delta")
                    now += Engine.MouseDelta;
                else if (Engine.Held.Contains(control))
                    now += binding.name switch { "up" => new(0, 1), "down" => new(0, -1), "left" => new(-1, 0), _ => new(1, 0) };
            }
            if (now.x == value.x && now.y == value.y)
                return;
            bool wasZero = value.x == 0 && value.y == 0;
            value = now;
            if (now.x == 0 && now.y == 0)
                canceled?.Invoke(new CallbackContext(now));
            else
            {
                if (wasZero)
                    pressedFrame = Time.frameCount;
                performed?.Invoke(new CallbackContext(now));
            }
        }

        public readonly struct CallbackContext
        {
            readonly Vector2 value;
            internal CallbackContext(Vector2 value) => this.value = value;
            /// <summary>
            /// Only ReadValue&lt;Vector2&gt; works, since a button's value is a Vector2 here too;
            /// Unity reads a button as a float.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)value;
        }
    }

    public class InputActionMap
    {
        public string name;
        public InputAction[] actions;
        public InputBinding[] bindings;

        /// <summary>
        /// Exact name match only; Unity also takes IDs and "map/action" names and ignores case.
        /// </summary>
        public InputAction FindAction(string actionNameOrId) => actions.FirstOrDefault(a => a.name == actionNameOrId);

        public void RemoveAllBindingOverrides()
        {
            foreach (var binding in bindings)
                binding.overridePath = null;
        }
    }

    // The project-wide actions asset: its actions are enabled when it is loaded.
    public class InputActionAsset : ScriptableObject
    {
        record Override(string action, string binding, string path);
        record Overrides(List<Override> bindings);
        static readonly JsonSerializerOptions options = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public InputActionMap[] maps;
        public IEnumerable<InputActionMap> actionMaps => maps;

        public static InputActionAsset FromJson(string json)
        {
            var asset = JsonSerializer.Deserialize<InputActionAsset>(json, options);
            foreach (var map in asset.maps)
                foreach (var action in map.actions)
                    action.bindings = map.bindings.Where(b => b.action == action.name).ToList();
            // Unity leaves a loaded asset's actions disabled until Enable; here they are ticked
            // every frame from this call on.
            Engine.assets.Add(asset);
            return asset;
        }

        /// <summary>
        /// Likewise exact, case-sensitive names only.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId) => maps.FirstOrDefault(m => m.name == nameOrId);

        internal void Tick()
        {
            foreach (var action in maps.SelectMany(m => m.actions))
                action.Tick();
        }

        // Only the overridden bindings: the action as map/action, the binding's own path and its override path.
        public string SaveBindingOverridesAsJson() => JsonSerializer.Serialize(new Overrides((
            from map in maps from action in map.actions from binding in action.bindings where binding.overridePath != null
            select new Override(map.name + "/" + action.name, binding.path, binding.overridePath)).ToList()), options);

        public void LoadBindingOverridesFromJson(string json)
        {
            foreach (var o in JsonSerializer.Deserialize<Overrides>(json).bindings)
            {
                var names = o.action.Split('/');
                foreach (var binding in FindActionMap(names[0]).FindAction(names[1]).bindings.Where(b => b.path == o.binding))
                    binding.overridePath = o.path;
            }
        }
    }
}
