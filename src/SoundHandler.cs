/*
 * Plays one-shot clips on a pool made of the AudioSource components on the same object. Play takes
 * a source from the stack, and a coroutine pushes it back after the clip's length. When sound is
 * off or every source is busy, the request is dropped. The delayed overload waits, then follows
 * the same path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class SoundHandler :MonoBehaviour
{
    [SerializeField] protected Stack<AudioSource> m_AudioSources = new Stack<AudioSource>();
    [SerializeField] AudioSettings m_AudioSettings = null;

    private void Start()
    {
        // Filled in Start, so a Play before Start finds the empty initial stack and returns.
        m_AudioSources = new Stack<AudioSource>(GetComponents<AudioSource>());
    }

    public virtual void Play(AudioClip clip,float delayTime)
    {
        StartCoroutine(WaitDelayToPlay(clip, delayTime));
    }

    public virtual void Play(AudioClip clip)
    {
        if (!m_AudioSettings.IsSoundOn||m_AudioSources.Count==0)
            return;
        AudioSource audioSource = m_AudioSources.Pop();
        if (audioSource == null)
            return;
        audioSource.clip = clip;
        audioSource.Play();
        if(clip!=null)StartCoroutine(OnEndClip(audioSource,clip.length));
    }

    IEnumerator OnEndClip(AudioSource audioSource,float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        m_AudioSources.Push(audioSource);
    }

    IEnumerator WaitDelayToPlay(AudioClip clip,float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        Play(clip);
    }

    public abstract void PlayClick();
    
}
