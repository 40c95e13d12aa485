// Stand-in for Unity's engine (UnityEngine): objects, components and the scene that holds them.
// Unity cannot be had here; this holds only what the game's scripts and the example call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Copies the object with its children and its components' public fields; references that
        /// lead into the copied tree point at the copies. The copy keeps its local place under parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.CopyTree(copies);
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            foreach (var pair in copies)
            {
                if (pair.Value is Component component && !(component is Transform))
                {
                    foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    {
                        object value = field.GetValue(pair.Key);
                        field.SetValue(component, value is Object o && copies.TryGetValue(o, out Object copied) ? copied : value);
                    }
                }
            }
            foreach (var behaviour in copies.Values.OfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("Awake");
                }
            }
            return copy;
        }

        /// <summary>Takes the object and its children out of the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                PlayerLoop.Destroy(gameObject);
            }
        }

        /// <summary>There is one scene, so there is nothing to keep across loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal bool Destroyed;
        bool active = true;
        public string name;

        public Transform transform { get; }

        /// <summary>Listing typeof(RectTransform) gives the object a RectTransform, as UI objects have.</summary>
        public GameObject(string name, params System.Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Scene.Add(this);
            foreach (System.Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public bool activeInHierarchy => active && (transform.Parent == null || transform.Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>Only active objects are found.</summary>
        public static GameObject Find(string name)
        {
            return Scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(System.Type type)
        {
            var component = (Component)System.Activator.CreateInstance(type);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Send("Awake");
            }
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
        }

        internal GameObject CopyTree(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name);
            copy.active = active;
            copy.transform.CopyPlaceFrom(transform);
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in Components.Where(c => !(c is Transform)))
            {
                var copied = (Component)System.Activator.CreateInstance(component.GetType());
                copy.Attach(copied);
                copies[component] = copied;
            }
            foreach (Transform child in transform.Children.ToList())
            {
                child.gameObject.CopyTree(copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void SendToBehaviours(string message)
        {
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Send(message);
            }
        }

        internal void Remove()
        {
            Destroyed = true;
            Scene.Remove(this);
            transform.Parent?.Children.Remove(transform);
            foreach (Transform child in transform.Children.ToList())
            {
                child.gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    /// <summary>
    /// The engine calls a script's Awake, Start, Update, OnMouseOver and OnMouseExit by name, as Unity
    /// does, whether they are public or not.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        internal void Send(string message)
        {
            Handler(message)?.Invoke(this, null);
        }

        internal MethodInfo Handler(string message)
        {
            return GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                       null, System.Type.EmptyTypes, null);
        }
    }
}
