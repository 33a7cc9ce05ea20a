/*
 * Keeps the chosen language and persists it in PlayerPrefs under one key. Reading CurrentLanguage
 * reloads the saved name, falls back to the system language, and writes the result back.
 * SetNextLanguage cycles through AvailableLanguages using the cached field.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu]
public class Languages : ScriptableObject
{
    private const string PathLanguage = "PrefCurrentLanguage";

    [SerializeField]
    private SystemLanguage m_CurrentLanguage;

    public List<SystemLanguage> AvailableLanguages = new List<SystemLanguage>();

    public SystemLanguage CurrentLanguage
    {
        get
        {
            string savedLanguage = PlayerPrefs.GetString(PathLanguage);
            if (string.IsNullOrEmpty(savedLanguage))
            {
                m_CurrentLanguage = Application.systemLanguage;
            }
            else if (Enum.IsDefined(m_CurrentLanguage.GetType(), savedLanguage))
            {
                // Enum.IsDefined on a string matches an exact member name. "Portuguese" parses to
                // SystemLanguage.Portuguese, while an unknown name takes the system language
                // below.
                m_CurrentLanguage =
                    (SystemLanguage) Enum.Parse(m_CurrentLanguage.GetType(), savedLanguage);
            }
            else
            {
                m_CurrentLanguage = Application.systemLanguage;
            }

            PlayerPrefs.SetString(PathLanguage, m_CurrentLanguage.ToString());
            return m_CurrentLanguage;
        }
        set
        {
            m_CurrentLanguage = value;
            PlayerPrefs.SetString(PathLanguage, m_CurrentLanguage.ToString());
        }
    }

    public void SetNextLanguage()
    {
        int indexLanguage = GetCurrentIndex();
        // Wraps at the end. With [English, Portuguese] and Portuguese current, index 1 is the
        // last, so the next index is 0.
        int newIndexLanguage = indexLanguage < AvailableLanguages.Count - 1 ? indexLanguage + 1 : 0;
        m_CurrentLanguage = AvailableLanguages[newIndexLanguage];
        PlayerPrefs.SetString(PathLanguage, m_CurrentLanguage.ToString());
    }

    private int GetCurrentIndex()
    {
        for (var i = 0; i < AvailableLanguages.Count; i++)
        {
            if (AvailableLanguages[i] == m_CurrentLanguage)
            {
                return i;
            }
        }

        // A language missing from the list counts as index 0, so the next call picks index 1, or
        // index 0 again in a one-item list. An empty list makes the indexing in SetNextLanguage
        // throw.
        return 0;
    }
}
