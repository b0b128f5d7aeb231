// Stand-in for the Unity engine: objects, game objects, components and the frame loop, with only
// the members that the scripts, the example host and the tests call. It is not the engine.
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

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            GameObject.all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>
        /// Destruction happens at once here, and a destroyed component stays in its object's list;
        /// Unity delays destruction to the end of the frame and then removes the component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy)
                    g.Propagate(false);
                g.destroyed = true;
                foreach (Transform child in g.transform.children.ToArray())
                    Destroy(child.gameObject);
                g.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(g);
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this(null) { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!Resources.loading)
                all.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Propagate(value);
        }

        internal void Propagate(bool enabled)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                if (enabled)
                    b.Awaken();
                b.Call(enabled ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Propagate(enabled);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Add(c);
            return c;
        }

        void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                b.Awaken();
                b.Call("OnEnable");
            }
        }

        // Copies this object with its components and children; each copied behaviour awakes afresh.
        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            foreach (Component c in components.Where(c => c != transform))
            {
                // The clone shares the original's field values, so a field that pointed into the
                // copied hierarchy still points at the original; Unity's Instantiate redirects
                // such references to the copy.
                var clone = (Component)c.Clone();
                if (clone is MonoBehaviour b)
                    b.awake = b.started = false;
                copy.Add(clone);
            }
            return copy;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Where(t => t.gameObject.activeInHierarchy)
                .Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                received |= b.Call(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        internal object Clone() => MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal void Awaken()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
        }

        // Calls a message method by name, private ones included, with value as its argument if it takes one.
        internal bool Call(string method, object value = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            return m != null;
        }
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// The frame loop that the host and the tests share: Start once before a behaviour's first
    /// Update, then Update and LateUpdate on the active behaviours.
    /// </summary>
    public static class Engine
    {
        public static void Frame()
        {
            // Game time advances a fixed 0.02 s per frame times timeScale, e.g. 0.01 s at 0.5;
            // Unity measures real frame time, and also runs FixedUpdate and physics, which this
            // loop does not.
            Time.deltaTime = 0.02f * Time.timeScale;
            foreach (MonoBehaviour b in Active().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (string message in new[] { "Update", "LateUpdate" })
                foreach (MonoBehaviour b in Active().Where(b => b.started))
                    b.Call(message);
        }

        static IEnumerable<MonoBehaviour> Active() =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b && b.enabled && b.gameObject.activeInHierarchy);
    }
}
