/*
 * Runs the settings panel: music and sound toggles, a test-font cycler and a language cycler, each
 * updating its label and sending an analytics event. Start loads the saved font index and shows
 * the saved audio states. It applies the saved font to the sample text through the SwapFontMethod
 * delegate. It then subscribes LocalizeTexts to the localization service so every label can be
 * rebuilt on a language change. Labels read as localized name, colon, then value.
 */
using System;
using TMPro;
using UnityEngine;

public class SettingsController : MonoBehaviour
{
    /// <summary>
    /// Alows the swap between test fonts.
    /// </summary>
    /// <param name="currentFont">Current font.</param>
    public delegate void SwapFontDelegate(TMP_FontAsset currentFont);

    [SerializeField]
    TextMeshProUGUI m_FontText;
    [SerializeField]
    TextMeshProUGUI m_TextSample;
    [SerializeField]
    int m_FontIndex;
    [SerializeField]
    FontsHexroes m_Fonts;
    [SerializeField]
    TextMeshProUGUI m_LanguageText;
    [SerializeField]
    Languages m_Languages;
    [SerializeField]
    AudioSettings m_AudioSettings;
    [SerializeField]
    TextMeshProUGUI m_MusicTextOn;
    [SerializeField]
    TextMeshProUGUI m_SoundsTextOn;
    [SerializeField]
    TextMeshProUGUI m_MusicBy;
    [SerializeField]
    LocalizationIds Music;
    [SerializeField]
    LocalizationIds Sound;
    [SerializeField]
    LocalizationIds Font;
    [SerializeField]
    LocalizationIds On;
    [SerializeField]
    LocalizationIds Off;
    [SerializeField]
    LocalizationIds MusicBy;

    private string Colon = ": ";
    
    public SwapFontDelegate SwapFontMethod;

    void Start()
    {
        SwapFontMethod += SwapSampleText;
        m_FontIndex = FontIndex;
        IsMusicOn = m_AudioSettings.IsMusicOn;
        IsSoundsOn = m_AudioSettings.IsSoundOn;
        SwapFontMethod(m_Fonts.m_FontAssets[m_FontIndex]);

        Localization.Instance.Subscribe(LocalizeTexts);
        LocalizeTexts();
    }

    public int FontIndex
    {
        get
        {
            // Every read goes back to PlayerPrefs and overwrites the field; with no saved key
            // GetInt returns 0, the first font. The key is the type name plus FontIndex, shared by
            // every instance.
            m_FontIndex = PlayerPrefs.GetInt(this.GetType() + "FontIndex");
            return m_FontIndex;
		}
        set
        {
            m_FontIndex = value;
            PlayerPrefs.SetInt(this.GetType() + "FontIndex", value);
        }
    }

    string breakLine = "\n";

    bool IsMusicOn
    {
        set
        {
            string text = Localization.Instance.Get(Music) + Colon;
            // Name and state go on separate lines: "Music: ", a newline, then the localized On or
            // Off.
            m_MusicTextOn.text = value ? text + breakLine + Localization.Instance.Get(On) : text + breakLine + Localization.Instance.Get(Off);
        }
    }

    bool IsSoundsOn
    {
        set
        {
            
            string text = Localization.Instance.Get(Sound) + Colon;
            m_SoundsTextOn.text = value ? text + breakLine + Localization.Instance.Get(On) : text + breakLine + Localization.Instance.Get(Off);
        }
    }

    

    /// <summary>
    /// Button to change the value of the Sounds on the game.
    /// </summary>
    public void PressButtonSounds()
    {
        // The flipped value is saved before the label updates, and the event name carries it, such
        // as "SoundsPressed True".
        var result = !m_AudioSettings.IsSoundOn;
        m_AudioSettings.IsSoundOn = result;
        IsSoundsOn = result;
        AnalyticsEventSender.Instance.TriggerEvent("SoundsPressed " + result);
    }

    /// <summary>
    /// Button to change the value of the Musics on the game.
    /// </summary>
    public void PressButtonMusic()
    {
        var result = !m_AudioSettings.IsMusicOn;
        m_AudioSettings.IsMusicOn = result;
        IsMusicOn = result;
        AnalyticsEventSender.Instance.TriggerEvent("MusicPressed " + result);
    }

    /// <summary>
    /// Swaps the fonts for testing.
    /// </summary>
    public void PressButtonFont()
    {
        // Incrementing through the property saves the new index; past the last font it wraps to 0,
        // so with three fonts 2 becomes 0, and the label shows it one-based.
        FontIndex++;
        if (m_FontIndex > m_Fonts.m_FontAssets.Length - 1)
            FontIndex = 0;
        m_FontText.text = Localization.Instance.Get(Font) + Colon + (FontIndex + 1);
        AnalyticsEventSender.Instance.TriggerEvent("SwapFont " + m_Fonts.m_FontAssets[FontIndex].name);
        SwapFontMethod(m_Fonts.m_FontAssets[FontIndex]);
    }

    void SwapSampleText(TMP_FontAsset font)
    {
        m_TextSample.font = font;
    }

    public void PressButtonLocalization()
    {
        m_Languages.SetNextLanguage();
        // The label first shows the raw language enum name; LocalizeTexts writes a localized name
        // in its place when it runs.
        m_LanguageText.text = m_Languages.CurrentLanguage.ToString();
        Localization.Instance.SetLanguage();
        AnalyticsEventSender.Instance.TriggerEvent("SwapLanguage " + m_Languages.CurrentLanguage.ToString());
    }
    void LocalizeTexts()
    {
        m_MusicBy.text = Localization.Instance.Get(MusicBy) + Colon + "Elias Vantor";
        m_FontText.text = Localization.Instance.Get(Font) + Colon + (FontIndex + 1);
        var language = LocalizationIds.English;
        // Converts the language enum to the LocalizationIds member of the same name; Enum.Parse
        // throws if no such name exists, so each language needs a matching id.
        language = (LocalizationIds)Enum.Parse(language.GetType(), m_Languages.CurrentLanguage.ToString());
        m_LanguageText.text = Localization.Instance.Get  (language);              
        LocalizeSound();
        LocalizeMusic();
    }

    void LocalizeSound()
    {
        // Same text as the IsSoundsOn setter, but reads the stored setting instead of a passed
        // value.
        string text = Localization.Instance.Get(Sound) + Colon;
        m_SoundsTextOn.text = m_AudioSettings.IsSoundOn ? text + breakLine + Localization.Instance.Get(On) : text + breakLine + Localization.Instance.Get(Off);
    }

    void LocalizeMusic()
    {
        string text = Localization.Instance.Get(Music) + Colon;
        m_MusicTextOn.text = m_AudioSettings.IsMusicOn ? text + breakLine + Localization.Instance.Get(On) : text + breakLine + Localization.Instance.Get(Off);
    }
}
