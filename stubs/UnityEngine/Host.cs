// Stand-in for the Unity engine: a plain replacement that lets the game's scripts run here, not the
// engine. The frame loop, input, time, logging and saved settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host side, not Unity's API: keeps the scene and plays it a frame at a time, as Unity's player
    /// does.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> m_Objects = new List<GameObject>();
        internal static HashSet<KeyCode> m_Keys = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> m_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Set by Application.Quit: the host should end.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        public static void NewScene()
        {
            m_Objects.Clear();
            QuitRequested = false;
        }

        /// <summary>
        /// Keeps the object, with its children, out of the scene as a prefab: it gets no Awake, Start or
        /// Update and is not found until it is copied.
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.Remove();
        }

        /// <summary>
        /// One frame with the given keys pressed: Awake for the objects that have not had it, then Start
        /// for those not started, then Update on each live component of an active object.
        /// </summary>
        public static void RunFrame(params KeyCode[] keys)
        {
            m_Keys = new HashSet<KeyCode>(keys);
            Time.time += Time.deltaTime;
            foreach (GameObject obj in m_Objects.Where(o => o.transform.parent == null).ToArray())
            {
                obj.Awake();
            }
            foreach (Component component in LiveComponents().Where(c => !c.m_Started))
            {
                component.m_Started = true;
                Send(component, "Start");
            }
            foreach (Component component in LiveComponents().Where(c => c.m_Started))
            {
                if (component.gameObject.activeInHierarchy)
                {
                    Send(component, "Update");
                }
            }
        }

        static Component[] LiveComponents()
        {
            return m_Objects.SelectMany(o => o.m_Components).ToArray();
        }

        /// <summary>
        /// Calls the component's method of that name, public or private, declared on its class or a
        /// base class, if it has one.
        /// </summary>
        internal static void Send(Component component, string method)
        {
            Type type = component.GetType();
            if (!m_Methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(Component); t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                m_Methods[(type, method)] = info;
            }
            if (info != null)
            {
                info.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        Tab,
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// Whether the host pressed the key for this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return EngineHost.m_Keys.Contains(key);
        }
    }

    /// <summary>
    /// Each frame is one fixed step of a quarter of a second.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            get { return 0.25f; }
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Kept in memory for as long as the program runs.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return m_Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            m_Ints[key] = value;
        }
    }
}
