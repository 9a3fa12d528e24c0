// Stand-in for the Unity engine: a plain replacement that lets the game's scripts run here, not the
// engine. Objects, components and the scene's hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine keeps: copying, destroying and finding.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies a ScriptableObject, or a GameObject (a component's whole GameObject) with its children,
        /// components and field values, and returns the copy that matches original. A copied GameObject
        /// joins the scene and gets Awake at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = null;
            if (original is ScriptableObject)
            {
                copies[original] = (Object)Activator.CreateInstance(original.GetType());
            }
            else
            {
                copy = GameObject.Copy(original as GameObject ?? ((Component)(Object)original).gameObject, copies);
            }

            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => !(p.Key is GameObject || p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, copies);
            }

            if (copy != null)
            {
                copy.Awake();
            }

            return (T)copies[original];
        }

        /// <summary>
        /// Takes the object and its children out of the scene.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.Remove();
        }

        /// <summary>
        /// The components of type T on the scene's active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.m_Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).OfType<T>().ToArray();
        }

        /// <summary>
        /// Copies every field, pointing references inside the copied hierarchy at their copies; lists are
        /// copied, not shared.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object reference && copies.ContainsKey(reference))
                    {
                        value = copies[reference];
                    }
                    else if (value is IList && value.GetType().IsGenericType)
                    {
                        value = Activator.CreateInstance(value.GetType(), value);
                    }
                    field.SetValue(to, value);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_InScene = true;
        bool m_Active = true;

        /// <summary>
        /// A new object joins the scene; the host's prefabs are taken out of it.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            EngineHost.m_Objects.Add(this);
        }

        internal bool activeInHierarchy
        {
            get { return m_InScene && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.m_Objects.Find(o => o.tag == tag);
        }

        public void SetActive(bool value)
        {
            m_Active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_Components.Add(component);
            return component;
        }

        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, m_Active = source.m_Active };
            copy.transform.localPosition = source.transform.localPosition;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.m_Components)
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        internal void Awake()
        {
            foreach (Component component in m_Components.Where(c => !c.m_Awoken))
            {
                component.m_Awoken = true;
                EngineHost.Send(component, "Awake");
            }
            transform.m_Children.ForEach(c => c.gameObject.Awake());
        }

        internal void Remove()
        {
            if (transform.parent != null)
            {
                transform.parent.m_Children.Remove(transform);
            }
            Leave();
        }

        void Leave()
        {
            m_InScene = false;
            EngineHost.m_Objects.Remove(this);
            transform.m_Children.ForEach(c => c.gameObject.Leave());
        }
    }

    public class Component : Object
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// A script; the host calls its Awake, Start and Update by name, whatever their access.
    /// </summary>
    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Position in the hierarchy, without rotation or scale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set
            {
                Vector3 origin = m_Parent == null ? Vector3.zero : m_Parent.position;
                localPosition = new Vector3(value.x - origin.x, value.y - origin.y, value.z - origin.z);
            }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.m_Children.Add(this);
            }
            position = world;
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }
    }
}
