// Stand-in for the Unity engine (not the real engine): objects, components and the script messages
// that the game's files call, working as Unity does. Frames are stepped by Engine (Engine.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        protected virtual bool alive => !destroyed;

        /// <summary>
        /// Only this bool conversion treats a destroyed object as false. Because == is not
        /// overloaded, comparing a destroyed object with null gives false here, unlike Unity, where
        /// it gives true.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null && o.alive;

        public static void Destroy(Object o, float delay = 0) => Engine.destroyQueue.Add((o, Time.time + delay));

        public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();

        /// <summary>
        /// An Object that is neither a Component nor a GameObject comes back as the same instance,
        /// unlike Unity, which clones it.
        /// </summary>
        public static Object Instantiate(Object o) =>
            o is Component c ? Engine.Clone(c.gameObject).GetComponent(c.GetType()) : o is GameObject go ? Engine.Clone(go) : o;

        public static Object Instantiate(Object o, Vector3 position, Quaternion rotation)
        {
            var clone = Instantiate(o);
            var t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        protected override bool alive => !destroyed && gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset = Engine.loadingAsset;
        public Transform transform { get; }
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!isAsset) Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Engine.Attach(this, type);
            if (activeInHierarchy && !isAsset) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var was = Engine.Hierarchy(this).Where(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            if (isAsset) return;
            foreach (var g in Engine.Hierarchy(this).ToList())
            {
                if (was.Contains(g) == g.activeInHierarchy) continue;
                foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (value) Engine.Wake(c); else if (c.enabled) Engine.Send(c, "OnDisable");
                }
            }
        }

        public void SendMessage(string methodName)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) Engine.Send(c, methodName);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set
            {
                var p = position; var r = rotation;
                SetParent(value);
                position = p; rotation = r;
            }
        }

        internal void SetParent(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            // World position ignores every parent's localScale here, unlike Unity, where a scaled
            // parent also scales the child's offset.
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Transform GetChild(int index) => children[index];
    }
}
