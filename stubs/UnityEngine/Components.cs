// A plain stand-in of the Unity engine, written for this project: the built-in components the scripts
// use. They hold their state and show it; nothing is drawn or animated.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum ForceMode
    {
        Acceleration,
        Impulse
    }

    /// <summary>Mass 1; the engine's physics step moves it by its velocities unless it is kinematic.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;

        /// <summary>
        /// The velocity changes at once here, with mass fixed at 1, whereas Unity applies added
        /// forces at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);

        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);

        private Vector3 Change(Vector3 force, ForceMode mode) =>
            isKinematic ? Vector3.zero : mode == ForceMode.Impulse ? force : force * Time.deltaTime;

        public override string ToString() => $"Rigidbody{(isKinematic ? " kinematic" : "")} velocity {velocity}";
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public override string ToString() => $"Collider{(isTrigger ? " trigger" : "")}{(enabled ? "" : " off")}";
    }

    /// <summary>Keeps the parameters set on it and its speed; it plays no clips.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _parameters = new();
        public float speed = 1;

        public void SetBool(string name, bool value) => _parameters[name] = value;

        public bool GetBool(string name) => _parameters.GetValueOrDefault(name);

        /// <summary>
        /// The trigger stays true here until it is overwritten, whereas Unity's Animator resets a
        /// trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;

        public override string ToString() => $"{base.ToString()} speed {speed}{string.Concat(_parameters.Select(p => $" {p.Key}={p.Value}"))}";
    }

    public class Light : Behaviour
    {
        public float intensity = 1;

        public override string ToString() => $"{base.ToString()} intensity {intensity}";
    }

    public class SpriteRenderer : Component
    {
        public Color color = new(1, 1, 1);
        public bool receiveShadows;
        public ShadowCastingMode shadowCastingMode;

        public override string ToString() => $"SpriteRenderer {color}{(receiveShadows ? " receives shadows" : "")}{(shadowCastingMode == ShadowCastingMode.On ? " casts shadows" : "")}";
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";

        public override string ToString() => $"Text \"{text}\"";
    }

    public class Image : Component
    {
        public Color color = new(1, 1, 1);

        public override string ToString() => $"Image {color}";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction _listeners;

        public void AddListener(UnityAction call) => _listeners += call;

        public void Invoke() => _listeners?.Invoke();
    }
}
