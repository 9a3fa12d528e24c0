using UnityEngine;

/// <summary>
/// Plays sound effects once through the AudioSource on its object.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager m_Instance;

    private AudioSource m_Source;

    private void Awake()
    {
        m_Instance = this;
        m_Source = GetComponent<AudioSource>();
    }

    public static void PlayOneShot(AudioClip clip)
    {
        m_Instance.m_Source.PlayOneShot(clip);
    }
}
