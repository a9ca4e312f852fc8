// Stand-in for part of the Unity engine (UnityEngine.dll), written for this module from what its
// scripts call; not Unity's code. It holds the scene's objects and sends Awake, Start and OnDestroy
// as the engine does. Every object here is a UI object, so each transform is a RectTransform.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in the scene. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = ReferenceEquals(a, null) || a.destroyed;
            bool bGone = ReferenceEquals(b, null) || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the object with its whole hierarchy into the scene. Public fields are copied, and
        /// those that point inside the original point at the copy's own objects; all else in each
        /// component starts new, so no listeners carry over. Awake and Start run if it is active.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object inside && copies.TryGetValue(inside, out Object own) ? own : value);
                }
            }
            copy.Activate();
            return copy;
        }

        /// <summary>
        /// Sends OnDestroy to the object's awoken scripts and those of its children, then takes them
        /// all out of the scene.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            var behaviours = new List<MonoBehaviour>();
            obj.Collect(behaviours, false);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.awoken)
                    behaviour.Send("OnDestroy");
            }
            obj.transform.SetParent(null);
            obj.Remove();
        }
    }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            scene.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// The first active object in the scene with that name, or null.
        /// </summary>
        public static GameObject Find(string name) => scene.Find(found => found.name == name && found.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Activate();
        }

        /// <summary>
        /// Adds first what the type's RequireComponent names; Awake and Start run if the object is
        /// active.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            Activate();
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>
        /// When the object is active in the hierarchy, Awake runs on each script there that has not
        /// had it, then Start on each that is still active and has not had it.
        /// </summary>
        internal void Activate()
        {
            if (!activeInHierarchy)
                return;
            var behaviours = new List<MonoBehaviour>();
            Collect(behaviours, true);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.awoken && !behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
        }

        internal void Collect(List<MonoBehaviour> behaviours, bool activeOnly)
        {
            foreach (Component component in components)
            {
                if (component is MonoBehaviour behaviour)
                    behaviours.Add(behaviour);
            }
            foreach (Transform child in transform.children)
            {
                if (!activeOnly || child.gameObject.activeSelf)
                    child.gameObject.Collect(behaviours, activeOnly);
            }
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components)
            {
                if (component == transform)
                    continue;
                var own = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(own);
                copies[component] = own;
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform, copies);
            return copy;
        }

        internal void Remove()
        {
            foreach (Transform child in transform.children)
                child.gameObject.Remove();
            foreach (Component component in components)
                component.destroyed = true;
            destroyed = true;
            scene.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Calls the script's own method of that name, if it has one. An exception is logged and goes
        /// no further, as in the engine.
        /// </summary>
        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition;
        public Quaternion localRotation;

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The direct child with that name, hidden ones too, or null.
        /// </summary>
        public Transform FindChild(string name) => children.Find(child => child.gameObject.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
