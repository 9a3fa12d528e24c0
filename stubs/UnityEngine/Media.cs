// Stand-in for the Unity engine: a plain replacement that lets the game's scripts run here, not the
// engine. Art, sound and animation, with no renderer or sound device behind them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Blank art known by its name.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A sound known by its name.
    /// </summary>
    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public Color color = Color.white;
    }

    /// <summary>
    /// Keeps its pixels, one colour each, row by row from the bottom.
    /// </summary>
    public class Texture2D : Object
    {
        readonly int m_Width;
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            m_Pixels[x + y * m_Width] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels[x + y * m_Width];
        }

        public void SetPixels(Color[] colors)
        {
            colors.CopyTo(m_Pixels, 0);
        }

        /// <summary>
        /// The pixels are already kept: there is no graphics card to upload them to.
        /// </summary>
        public void Apply()
        {
        }
    }

    /// <summary>
    /// With no sound device, a sound is a log line.
    /// </summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("Sound: " + clip.name);
        }
    }

    /// <summary>
    /// Plays clips by name; when a clip ends it sends its animation event to the components of its
    /// object, once.
    /// </summary>
    public class Animator : Component
    {
        List<Clip> m_Clips = new List<Clip>();
        string m_StartClip;
        Clip m_Playing;
        float m_Time;

        class Clip
        {
            public string Name;
            public float Length;
            public string Event;
        }

        /// <summary>
        /// Host side, not Unity's API: a clip of this animator's controller, and whether it plays on
        /// start.
        /// </summary>
        public void AddClip(string name, float length, string animationEvent, bool playOnStart = false)
        {
            m_Clips.Add(new Clip { Name = name, Length = length, Event = animationEvent });
            if (playOnStart)
            {
                m_StartClip = name;
            }
        }

        /// <summary>
        /// Host side, not Unity's API: whether the named clip is playing.
        /// </summary>
        public bool IsPlaying(string name)
        {
            return m_Playing != null && m_Playing.Name == name;
        }

        public void Play(string stateName)
        {
            m_Playing = m_Clips.Find(c => c.Name == stateName);
            m_Time = 0f;
        }

        private void Start()
        {
            if (m_StartClip != null)
            {
                Play(m_StartClip);
            }
        }

        private void Update()
        {
            if (m_Playing == null)
            {
                return;
            }

            m_Time += Time.deltaTime;
            if (m_Time >= m_Playing.Length)
            {
                string animationEvent = m_Playing.Event;
                m_Playing = null;
                foreach (Component component in gameObject.m_Components.ToArray())
                {
                    EngineHost.Send(component, animationEvent);
                }
            }
        }
    }
}
