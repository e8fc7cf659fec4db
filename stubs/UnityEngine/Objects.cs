// Stand-in for the Unity engine, not the engine: objects, components and transforms, with only what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Removes the object and its children at once and takes only a GameObject; Unity waits
        /// until the end of the frame and can also destroy a single component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Say("removed: " + obj.name);
            Engine.Remove((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;

        public void SetActive(bool value)
        {
            if (active != value) Engine.Say((value ? "shown: " : "hidden: ") + name);
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            // As the engine's serializer does, a null public list or array field starts empty.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (f.GetValue(component) == null && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(component, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
            }
            if (component is Transform rect && transform != null)
            {
                transform.StandIn(rect);
                components.Remove(transform);
                transform = rect;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are included here; Unity's GetComponentsInChildren skips them unless
        /// asked to include them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>
        /// A method that no behaviour has is skipped silently; Unity by default logs an error when
        /// no receiver is found.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, methodName);
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            // Unity calls OnEnable or OnDisable on a change; here only a message is printed.
            set
            {
                if (on != value) Engine.Say((value ? "enabled: " : "disabled: ") + name + " " + GetType().Name);
                on = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.Run(this, routine);

        public Coroutine StartCoroutine(string methodName, object value = null) =>
            Engine.Run(this, (System.Collections.IEnumerator)Engine.Call(this, methodName, value));
    }

    public class Transform : Component
    {
        Transform up;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        // Like the engine, a new parent keeps the world position.
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position;
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Transform GetChild(int index) => children[index];

        // A RectTransform added to the object takes this one's place.
        internal void StandIn(Transform rect)
        {
            rect.up = up;
            rect.localPosition = localPosition;
            rect.children = children;
            if (up != null) up.children[up.children.IndexOf(this)] = rect;
            foreach (Transform child in children) child.up = rect;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class HideInInspector : Attribute { }
}
