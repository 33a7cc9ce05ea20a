/*
 * Sound and music on/off flags kept in a ScriptableObject asset. OnEnable loads them through
 * SaveSystem from a fixed relative path, and when nothing is loaded it falls back to new defaults
 * with both flags on. Each setter saves at once. The music setter also raises OnMusicOn or
 * OnMusicOff, which MusicHandler subscribes to so it can stop or resume playback.
 */
using System;
using UnityEngine;
[CreateAssetMenu(menuName = "Variables/AudioSettings")]
public class AudioSettings : ScriptableObject
{
    [Serializable]
    class AudioData
    {
        public bool m_IsSoundsOn = true;
        public bool m_IsMusicOn = true;
    }

    public OnMusicOnDelegate OnMusicOn;

    public OnMusicOffDelegate OnMusicOff;

    [SerializeField] AudioData m_AudioData=null;

    string Path = "/AudioSettings.json";

    public bool IsMusicOn
    {
        get
        {
             return m_AudioData.m_IsMusicOn;
        }
        set
        {
            m_AudioData.m_IsMusicOn = value;
            SaveSettings();
            // The flag is stored and saved before either event fires, so listeners reading
            // IsMusicOn see the new value. Setting the same value again still saves and fires the
            // event.
            if (value)
            {
                if (OnMusicOn != null)
                    OnMusicOn();
            }
            else
            {
                if (OnMusicOff != null)
                    OnMusicOff();
            }
        }
    }
    public bool IsSoundOn
    {
        get
        {
            return m_AudioData.m_IsSoundsOn;
        }
        set
        {
            m_AudioData.m_IsSoundsOn = value;
            SaveSettings();
        }
    }

    private void OnEnable()
    {
        m_AudioData = (AudioData)SaveSystem.Load<AudioData>(Path);
        if (m_AudioData == null)
        {
            m_AudioData = new AudioData();
        }
    }

    private void SaveSettings()
    {
        SaveSystem.Save<AudioData>(m_AudioData,Path);
    }

}
