/*
 * Base for music players that follow the music setting. Play(clip) does nothing while music is
 * off. Turning music off stops the source, and turning it on replays its last clip.
 */
using UnityEngine;
public abstract class MusicHandler : MonoBehaviour
{
    [SerializeField] protected AudioSource m_AudioSource = null;
    [SerializeField] AudioSettings m_AudioSettings = null;

    protected virtual void Start()
    {
        m_AudioSettings.OnMusicOff += Stop;
        m_AudioSettings.OnMusicOn += Play;
    }

    public virtual void Play(AudioClip clip)
    {
        if (!m_AudioSettings.IsMusicOn)
            return;
        m_AudioSource.clip = clip;
        m_AudioSource.Play();
    }
    /// <summary>
    /// AudioSource.Play restarts the last assigned clip from its start. With no clip set, nothing
    /// happens.
    /// </summary>
    protected virtual void Play()
    {
        if (m_AudioSource.clip != null)
            m_AudioSource.Play();
    }
    protected virtual void Stop()
    {
        m_AudioSource.Stop();
    }

    /// <summary>
    /// The settings asset can outlive this object, so its events would otherwise keep calling a
    /// destroyed handler.
    /// </summary>
    protected virtual void OnDestroy()
    {
        m_AudioSettings.OnMusicOff -= Stop;
        m_AudioSettings.OnMusicOn -= Play;
    }

}
