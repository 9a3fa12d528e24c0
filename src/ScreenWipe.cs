using System;
using UnityEngine;

/// <summary>
/// Covers or uncovers the screen by fading the alpha of a cover sprite over a fixed time, then calls
/// back once.
/// </summary>
public class ScreenWipe : MonoBehaviour
{
    public static ScreenWipe Instance;

    [SerializeField] private SpriteRenderer m_Cover;
    [SerializeField] private float m_WipeTime = 1f;

    private bool m_Wiping = false;
    private bool m_Covering;
    private float m_Elapsed;
    private Action m_OnDone;

    private void Awake()
    {
        Instance = this;
    }

    public void BeginWipe(bool cover, Action onDone = null)
    {
        m_Wiping = true;
        m_Covering = cover;
        m_Elapsed = 0f;
        m_OnDone = onDone;
    }

    private void Update()
    {
        if (!m_Wiping)
        {
            return;
        }

        m_Elapsed = Math.Min(m_Elapsed + Time.deltaTime, m_WipeTime);
        Color colour = m_Cover.color;
        colour.a = m_Covering ? m_Elapsed / m_WipeTime : 1f - (m_Elapsed / m_WipeTime);
        m_Cover.color = colour;

        if (m_Elapsed >= m_WipeTime)
        {
            // Cleared before the call, since the callback may begin the next wipe.
            m_Wiping = false;
            Action onDone = m_OnDone;
            m_OnDone = null;
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
