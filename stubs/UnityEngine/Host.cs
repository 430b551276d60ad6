// A plain stand-in of the Unity engine, written for this project: the engine's own loop, which the
// host program drives. It runs frames, delivers messages by name and tells triggers of the contacts
// the host names; it renders nothing, detects no collisions and plays no animation clips.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Object> destroying = new();
        internal static int assets;
        private static int _building;
        private static readonly List<Component> _waking = new();
        private static readonly HashSet<(GameObject, GameObject)> _touching = new();
        private static HashSet<(Collider, Collider)> _contacts = new();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new();

        /// <summary>Destroys every object and forgets every contact, key and scene, for a new start.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            destroying.Clear();
            _touching.Clear();
            _contacts.Clear();
            SceneManager.Reset();
            Keyboard.Reset();
        }

        /// <summary>Makes a prefab: an asset in no scene, held with the function that builds it.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            assets++;
            try
            {
                var prefab = build();
                prefab.prefab = build;
                return prefab;
            }
            finally
            {
                assets--;
            }
        }

        /// <summary>Runs a build; its components get Awake and OnEnable once it is whole.</summary>
        internal static void Build(Action build)
        {
            _building++;
            try
            {
                build();
            }
            finally
            {
                _building--;
            }
            if (_building > 0) return;
            var waking = _waking.ToList();
            _waking.Clear();
            foreach (var m in waking.OfType<MonoBehaviour>().Where(m => m && m.gameObject.activeInHierarchy))
            {
                Message(m, "Awake");
                if (m.enabled) Message(m, "OnEnable");
            }
        }

        internal static void Wake(Component component)
        {
            _waking.Add(component);
            Build(() => { });
        }

        /// <summary>Objects A and B start (or stop) touching: the host's physics engine says so.</summary>
        public static void Touch(GameObject a, GameObject b, bool touching)
        {
            if (touching) _touching.Add((a, b));
            else _touching.RemoveWhere(p => p == (a, b) || p == (b, a));
        }

        /// <summary>One frame of 0.02 s: Start, FixedUpdate, the physics step, Update, LateUpdate, then the destroys.</summary>
        public static void Frame()
        {
            SceneManager.Load();
            Each("Start");
            Each("FixedUpdate");
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * Time.deltaTime;
                var turn = body.angularVelocity.magnitude * Time.deltaTime * 180 / MathF.PI;
                if (turn > 0) body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity) * body.transform.rotation;
            }
            var contacts = _touching.SelectMany(p => Colliders(p.Item1).SelectMany(a => Colliders(p.Item2)
                .Where(b => a.isTrigger || b.isTrigger).Select(b => (a, b)))).ToHashSet();
            foreach (var p in contacts)
            {
                if (!_contacts.Contains(p)) Trigger(p, "OnTriggerEnter");
                Trigger(p, "OnTriggerStay");
            }
            foreach (var p in _contacts.Except(contacts)) Trigger(p, "OnTriggerExit");
            _contacts = contacts;
            Each("Update");
            Each("LateUpdate");
            foreach (var o in destroying.ToList()) Kill(o);
            destroying.Clear();
        }

        /// <summary>Destroys an object with its children, or one component; each behaviour hears OnDestroy first.</summary>
        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) Kill(child.gameObject);
                g.transform.parent = null;
                foreach (var m in g.GetComponents<MonoBehaviour>()) Message(m, "OnDestroy");
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour) Message(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>Start goes once to a behaviour not started yet; the other messages only to started ones.</summary>
        private static void Each(string message)
        {
            foreach (var m in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (m && m.enabled && m.gameObject.activeInHierarchy && m.started != (message == "Start"))
                {
                    m.started = true;
                    Message(m, message);
                }
            }
        }

        private static IEnumerable<Collider> Colliders(GameObject g) => !g || !g.activeInHierarchy
            ? Enumerable.Empty<Collider>()
            : g.GetComponents<Collider>().Where(c => c.enabled).Concat(g.transform.children.SelectMany(t => Colliders(t.gameObject)));

        /// <summary>Each side hears of the other's collider, on its collider's object and on its Rigidbody's.</summary>
        private static void Trigger((Collider a, Collider b) p, string message)
        {
            foreach (var (self, other) in new[] { p, (p.b, p.a) })
            {
                if (!self || !other) continue;
                self.gameObject.SendMessage(message, other);
                var body = self.GetComponentInParent<Rigidbody>();
                if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other);
            }
        }

        /// <summary>Calls a message by name; an exception is printed and the frame goes on.</summary>
        internal static void Message(Component target, string name, object value = null)
        {
            var type = target.GetType();
            if (!_methods.TryGetValue((type, name), out var method))
                _methods[(type, name)] = method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name);
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value ?? Type.Missing });
            }
            catch (Exception e)
            {
                var error = e.InnerException ?? e;
                Console.WriteLine($"{error.GetType().Name} in {type.Name}.{name}: {error.Message}");
            }
        }
    }
}
