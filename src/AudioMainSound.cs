/*
 * Sound handler whose click hook plays one serialized clip through the shared pool.
 */
using UnityEngine;
public class AudioMainSound : SoundHandler
{
    [SerializeField] private AudioClip m_ClickSound = null;

    public override void PlayClick()
    {
        Play(m_ClickSound);
    }
}
