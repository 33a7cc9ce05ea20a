/*
 * Loads the string table for the current language from a JSON resource and serves strings by
 * LocalizationIds value. Only one instance is kept, as Instance. SetLanguage rebuilds the table
 * and then raises the static OnLocalizationSwitch event so subscribed texts refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FullSerializer;

using UnityEngine;
using UnityEngine.Events;

public class Localization : MonoBehaviour
{
    public static UnityEvent OnLocalizationSwitch = new UnityEvent();
    public static Localization Instance = null;

    public Languages Languages;
    public bool Test = false;
    public SystemLanguage TestLanguage;
    private Dictionary<string, string> Data = new Dictionary<string, string>();

    private SerializableDictionaryIntString DataByID = new SerializableDictionaryIntString();

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else if (Instance != this)
        {
            // A second copy destroys its own GameObject and leaves Instance unchanged.
            Destroy(gameObject);
            return;
        }
    }

    private void Init()
    {
        if (Test)
        {
            // Test mode writes the test language through the setter, which also saves it to
            // PlayerPrefs.
            Languages.CurrentLanguage = TestLanguage;
        }

        SetLanguage();
    }

    public void SetLanguage()
    {
        var lang = "en";
        // Only Portuguese has its own table; every other language loads the English file.
        switch (Languages.CurrentLanguage)
        {
            case SystemLanguage.Portuguese:
                lang = "pt";
                break;
            case SystemLanguage.English:
                lang = "en";
                break;
            default:
                lang = "en";
                break;
        }

        DataByID.Clear();
        Data.Clear();
        // The resource, for example Localization/localizedTexts_pt, must exist and hold a JSON
        // object that maps string keys to string values.
        TextAsset textAsset = Resources.Load<TextAsset>($"Localization/localizedTexts_{lang}");

        fsData data = fsJsonParser.Parse(textAsset.text);
        SaveSystem.fs.TryDeserialize(data, ref Data);

        // Each JSON key must parse as a LocalizationIds name or number, or Enum.Parse throws.
        Dictionary<int, string> dataById = Data.ToDictionary(j => (int) Enum.Parse(typeof(LocalizationIds), j.Key),
            j => j.Value);

        foreach (KeyValuePair<int, string> d in dataById)
        {
            DataByID[d.Key] = d.Value;
        }

        OnLocalizationSwitch.Invoke();
    }

    public string Get(LocalizationIds id)
    {
        // Throws KeyNotFoundException when the id has no entry in the loaded table.
        return DataByID[(int) id];
    }

    public void Subscribe(LocalizationText mono)
    {
        OnLocalizationSwitch.AddListener(mono.LocalizeText);
    }

    public void Subscribe(Action action)
    {
        OnLocalizationSwitch.AddListener(action.Invoke);
    }

    public void Unsubscribe(LocalizationText mono)
    {
        OnLocalizationSwitch.RemoveListener(mono.LocalizeText);
    }

    public bool IsAvailable(SystemLanguage lang)
    {
        return Languages.AvailableLanguages.Contains(lang);
    }
}
