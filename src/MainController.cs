/*
 * Drives the title splash. Start caps the frame rate, disables multi-touch and starts screen
 * navigation at the main screen. It then types out the localized description letter by letter with
 * LeanTween delayed calls, and fills the version and music-credit labels. Near the end of the
 * typing it schedules the title fade.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine;

public class MainController : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI m_TitleText;
    [SerializeField]
    TextMeshProUGUI m_DescriptionText;
    [SerializeField]
    TextMeshProUGUI m_VersionText;
    [SerializeField]
    TextMeshProUGUI m_MusicBy;
    [SerializeField]
    float DefaultWritingTime;
    [SerializeField]
    LocalizationIds Description;
    [SerializeField]
    LocalizationIds MusicBy;
    [SerializeField]
    string Title;
    [SerializeField]
    Animator m_TitleFadeAnimation;
    [SerializeField]
    ScreenNavigationController m_ScreenController;
    [SerializeField]
    MainScreen m_MainScreen;

    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

    void Start()
    {
        Application.targetFrameRate = 50;
        Input.multiTouchEnabled = false;

        m_ScreenController.Init(m_MainScreen);
        WriteText();
        m_VersionText.text = Application.version;
        m_MusicBy.text = Localization.Instance.Get(MusicBy) + " Elias Vantor";
    }

    public void WriteText()
    {
        stringBuilder.Append(Localization.Instance.Get(Description));

        m_TitleText.text = Title;
        // Shows the first letter at once; an empty description would make Substring throw here.
        m_DescriptionText.text = stringBuilder.ToString().Substring(0, 1);
        for (int i = 2; i <= stringBuilder.Length; i++)
        {
            var letters = stringBuilder.ToString().Substring(0, i);
            System.Action action = () => { m_DescriptionText.text = letters; };
            // Each longer prefix is scheduled i steps in, giving a typewriter effect; the last one
            // is the full string.
            LeanTween.delayedCall(i * DefaultWritingTime, action);
            // The fade is keyed to the next-to-last letter plus two seconds: 20 letters at 0.05 s
            // each fire it at 19 × 0.05 + 2 = 2.95 s, and texts of two letters or fewer never
            // trigger it.
            if (i == stringBuilder.Length - 1)
                LeanTween.delayedCall((i * DefaultWritingTime) + 2, CallFadeTitle);
        }
        // Clears the builder once typing ends so a later WriteText starts from an empty buffer.
        LeanTween.delayedCall(stringBuilder.Length * DefaultWritingTime, () => { stringBuilder.Length = 0; });
    }

    public void CallFadeTitle()
    {
        if (m_TitleFadeAnimation != null)
            m_TitleFadeAnimation.Play("fade_title_splash");
    }
}
