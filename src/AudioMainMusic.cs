/*
 * Music that plays an intro clip once, then switches to a second clip and loops it.
 */
using UnityEngine;
public class AudioMainMusic : MusicHandler
{
    [SerializeField] private AudioClip m_MusicIntro = null;
    [SerializeField] private AudioClip m_MusicAfterIntro = null;

    protected override void Start()
    {
        base.Start();
        PlayIntro();
    }

    void PlayIntro()
    {
        Play(m_MusicIntro);
        // Invoke finds the method by its name string after the intro's length in seconds, so
        // renaming PlayerAfterIntro silently stops the switch.
        Invoke("PlayerAfterIntro", m_MusicIntro.length);
    }

    void PlayerAfterIntro()
    {
        Play(m_MusicAfterIntro);
        m_AudioSource.loop = true;
    }
}
