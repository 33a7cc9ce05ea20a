using UnityEngine;
using static SceneKit;

/// <summary>
/// The settings panel both scenes hold: its controller, texts and buttons.
/// </summary>
public static class SettingsPanel
{
    public static SettingsController Build(string name, AudioSettings audioSettings)
    {
        GameObject go = Make(name, null, true);
        TMPro.TextMeshProUGUI sample = UIText("FontSampleText", go.transform);
        sample.text = "Aa";
        SettingsController settings = go.AddComponent<SettingsController>()
            .Set("m_FontText", UIText("FontText", go.transform)).Set("m_TextSample", sample)
            .Set("m_Fonts", Asset<FontsHexroes>("Fonts/FontsHexroes")).Set("m_LanguageText", UIText("LanguageText", go.transform))
            .Set("m_Languages", Asset<Languages>("Settings/Languages")).Set("m_AudioSettings", audioSettings)
            .Set("m_MusicTextOn", UIText("MusicText", go.transform)).Set("m_SoundsTextOn", UIText("SoundText", go.transform))
            .Set("m_MusicBy", UIText("SettingsMusicByText", go.transform))
            .Set("Music", LocalizationIds.Music).Set("Sound", LocalizationIds.Sound).Set("Font", LocalizationIds.Font)
            .Set("On", LocalizationIds.On).Set("Off", LocalizationIds.Off).Set("MusicBy", LocalizationIds.MusicBy);
        Button("SoundButton", go.transform, settings.PressButtonSounds);
        Button("MusicButton", go.transform, settings.PressButtonMusic);
        Button("FontButton", go.transform, settings.PressButtonFont);
        Button("LanguageButton", go.transform, settings.PressButtonLocalization);
        return settings;
    }
}
