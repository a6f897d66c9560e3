// Stand-in for the engine's input system, a device the host works: PlayerInput's actions found by
// name; an action can be pressed once, held with a value and released, and reports performed,
// WasPressedThisFrame, IsPressed, triggered and its value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        object _value;
        bool _held;
        long _pressedFrame = -1;

        public InputAction(string name) { this.name = name; }
        public string name { get; }
        public event Action<CallbackContext> performed;

        public bool WasPressedThisFrame() => _pressedFrame == StandIn.Engine.FrameCount;
        public bool triggered => WasPressedThisFrame();
        public bool IsPressed() => _held || WasPressedThisFrame();
        public TValue ReadValue<TValue>() where TValue : struct => IsPressed() && _value is TValue v ? v : default;

        /// <summary>Host: the action goes down in the next frame with the value (1 for a button).</summary>
        public void Press(object value = null)
        {
            _value = value ?? 1f;
            _pressedFrame = StandIn.Engine.FrameCount + 1;
            // Each listener runs on its own: one that throws is logged, as the input system does,
            // and the others still run.
            foreach (var listener in performed?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try { ((Action<CallbackContext>)listener)(new CallbackContext(this)); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Host: the action stays down with the value until released.</summary>
        public void Hold(object value)
        {
            Press(value);
            _held = true;
        }

        public void Release() => _held = false;

        internal void Reset()
        {
            _held = false;
            _pressedFrame = -1;
            _value = null;
        }

        public readonly struct CallbackContext
        {
            public InputAction action { get; }
            public CallbackContext(InputAction action) { this.action = action; }
            public TValue ReadValue<TValue>() where TValue : struct => action._value is TValue v ? v : default;
        }
    }

    public class InputActionAsset
    {
        readonly List<InputAction> _actions;
        /// <summary>Host: an asset holding the named actions.</summary>
        public InputActionAsset(params string[] names)
        {
            _actions = names.Select(n => new InputAction(n)).ToList();
        }
        public InputAction FindAction(string actionNameOrId) => _actions.FirstOrDefault(a => a.name == actionNameOrId);
        public IEnumerable<InputAction> actions => _actions;
    }

    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions { get; set; }
    }
}
