using TMPro;
using UnityEngine;

/// <summary>
/// Shows one localized text in the text component beside it and follows language switches.
/// </summary>
public class LocalizationText : MonoBehaviour
{
    [SerializeField]
    LocalizationIds m_Id = LocalizationIds.None;

    TMP_Text m_Text;

    void Start()
    {
        m_Text = GetComponent<TMP_Text>();
        Localization.Instance.Subscribe(this);
        LocalizeText();
    }

    public void LocalizeText()
    {
        m_Text.text = Localization.Instance.Get(m_Id);
    }

    void OnDestroy()
    {
        Localization.Instance.Unsubscribe(this);
    }
}
