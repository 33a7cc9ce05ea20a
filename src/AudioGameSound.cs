/*
 * Game-scene sound effects. Each method passes one serialized clip to the pooled
 * SoundHandler.Play, so the sound setting and the free-source check apply to every call.
 */
using UnityEngine;
public class AudioGameSound : SoundHandler
{
    [SerializeField] private AudioClip m_ClickSound = null;
    [SerializeField] private AudioClip m_ScorePoints = null;
    [SerializeField] private AudioClip m_ShiftPool = null;
    [SerializeField] private AudioClip m_NewTilePool = null;
    public override void PlayClick()
    {
        this.Play(m_ClickSound);
    }

    public void PlayScorePoints()
    {
        this.Play(m_ScorePoints);
    }

    public void PlayShiftPool()
    {
        this.Play(m_ShiftPool);
    }

    public void PlayNewTilePool()
    {
        this.Play(m_NewTilePool);
    }
}
