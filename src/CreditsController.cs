/*
 * At Start, fills five credit text fields. Each one gets a bold localized heading, a line break,
 * and the content entered in the inspector. Localization.Instance must be ready before this
 * component's Start runs.
 */
using UnityEngine;
using TMPro;

public class CreditsController : MonoBehaviour

{
	public LocalizationIds GameDesignNCode;
	public LocalizationIds Music;
	public LocalizationIds Sounds;
	public LocalizationIds Graphics;
	public LocalizationIds SpecialThanks;

	public TextMeshProUGUI GameDesignNCodeText;
	public TextMeshProUGUI MusicText;
	public TextMeshProUGUI SoundsText;
	public TextMeshProUGUI GraphicsText;
	public TextMeshProUGUI SpecialThanksText;

	public string GameDesignNCodeContent;
	public string MusicContent;
	[Multiline]
	public string SoundsContent;
	[Multiline]
	public string GraphicsContent;
	[Multiline]
	public string SpecialThanksContent;

	string breakLine = "\n";

	void Start ()
	{
		// TextMeshPro reads the <b> tags as rich-text bold, so only the heading is bold.
		GameDesignNCodeText.text = "<b>" + Localization.Instance.Get (GameDesignNCode) + "</b>" + breakLine + GameDesignNCodeContent;
		MusicText.text = "<b>" + Localization.Instance.Get (Music) + "</b>" + breakLine + MusicContent;
		SoundsText.text = "<b>" + Localization.Instance.Get (Sounds) + "</b>" + breakLine + SoundsContent;
		GraphicsText.text = "<b>" + Localization.Instance.Get (Graphics) + "</b>" + breakLine + GraphicsContent;
		SpecialThanksText.text = "<b>" + Localization.Instance.Get (SpecialThanks) + "</b>" + breakLine + SpecialThanksContent;
	}

}
