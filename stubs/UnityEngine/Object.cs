// Stand-in for the Unity engine: the objects, components and transforms that the CSGUI scripts use.
// No rendering, layout, physics or serialization; the example and the tests play the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // Copies the whole GameObject tree; fields that pointed inside the original point at the copy
        public static T Instantiate<T>(T original) where T : Object
        {
            // The copy keeps the original's name, where Unity adds "(Clone)".
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var root = CopyTree(source, copies);
            root.transform.parent = null;
            foreach (var copy in copies.Values)
            {
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object target;
                        if (field.GetValue(copy) is Object value && copies.TryGetValue(value, out target))
                            field.SetValue(copy, target);
                    }
                }
            }
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)source.MemberwiseClone();
            copies[source] = copy;
            copy.components = source.components.Select(c => (Component)(copies[c] = (Component)c.MemberwiseClone())).ToList();
            copy.transform = (Transform)copies[source.transform];
            copy.transform.children = source.transform.children.Select(child => CopyTree(child.gameObject, copies).transform).ToList();
            return copy;
        }

        /// <summary>
        /// Here Destroy only detaches a GameObject from its parent and throws for a component,
        /// while Unity destroys either one at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).transform.SetParent(null, false);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public Transform transform { get; internal set; }

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This stub only stores the flag, while Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // The engine's messages (Awake, Start, Update, LateUpdate), public or not
        public void SendMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                for (var type = behaviour.GetType(); type != null; type = type.BaseType)
                {
                    var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        method.Invoke(behaviour, null);
                        break;
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive objects are included here, while Unity's GetComponentsInChildren without
            // arguments leaves them out.
            var found = gameObject.components.OfType<T>();
            foreach (var child in transform.children)
                found = found.Concat(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 pivot;

        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Camera : Behaviour
    {
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Vector2 pivot;
    }

    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        public static void LogErrorFormat(string format, params object[] args)
        {
            Console.Error.WriteLine(format, args);
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// This stub reads a running clock, while Unity's Time.time stays fixed through a frame.
        /// </summary>
        public static float time { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }
}
