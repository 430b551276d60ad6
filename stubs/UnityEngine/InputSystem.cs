// A plain stand-in of the Unity engine, written for this project: its Input System, with a keyboard that
// the host presses, actions bound to its keys, and PlayerInput sending its actions as messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Button,
        PassThrough
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            internal bool pressed;

            public bool ReadValueAsButton() => pressed;
        }

        public struct BindingSyntax
        {
            internal InputAction action;
            internal int index;

            public void Erase() => action._bindings.RemoveAt(index);
        }

        internal static readonly List<InputAction> active = new();
        private readonly List<string> _bindings = new();
        private readonly InputActionType _type;

        public InputAction(string name, InputActionType type)
        {
            this.name = name;
            _type = type;
        }

        public string name { get; }
        public bool enabled => active.Contains(this);
        public event Action<CallbackContext> performed, canceled;

        public BindingSyntax AddBinding(string path)
        {
            _bindings.Add(path);
            return ChangeBinding(_bindings.Count - 1);
        }

        public BindingSyntax ChangeBinding(int index) => new() { action = this, index = index };

        public void Enable()
        {
            if (!enabled) active.Add(this);
        }

        /// <summary>Disabling while a bound key is held cancels the action.</summary>
        public void Disable()
        {
            if (active.Remove(this) && _bindings.Any(Keyboard.held.Contains)) canceled?.Invoke(default);
        }

        /// <summary>A button performs at the press; a pass-through at the press and at the release.</summary>
        internal void Press(string path, bool down)
        {
            if (_bindings.Contains(path) && (down || _type == InputActionType.PassThrough))
                performed?.Invoke(new CallbackContext { pressed = down });
        }
    }

    /// <summary>The keyboard: the host presses and releases its keys by name ("z", "enter", "escape").</summary>
    public static class Keyboard
    {
        internal static readonly HashSet<string> held = new();

        public static void Press(string key, bool down)
        {
            var path = "<Keyboard>/" + key;
            if (down ? held.Add(path) : held.Remove(path))
                foreach (var action in InputAction.active.ToList()) action.Press(path, down);
        }

        internal static void Reset()
        {
            held.Clear();
            InputAction.active.Clear();
        }
    }

    public class InputValue
    {
        public bool isPressed { get; internal set; }
    }

    /// <summary>Send Messages: each action sends On&lt;Action&gt;(InputValue) to this object when it performs.</summary>
    public class PlayerInput : MonoBehaviour
    {
        /// <summary>The host's part, in place of an actions asset: an action, its key, and whether releases pass through.</summary>
        public void AddAction(string actionName, string key, bool passThrough = false)
        {
            var action = new InputAction(actionName, passThrough ? InputActionType.PassThrough : InputActionType.Button);
            action.AddBinding("<Keyboard>/" + key);
            action.performed += e =>
            {
                if (this && gameObject.activeInHierarchy)
                    gameObject.SendMessage("On" + actionName, new InputValue { isPressed = e.ReadValueAsButton() });
            };
            action.Enable();
        }
    }
}
