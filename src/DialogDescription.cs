/*
 * Shows a tile's title, score, type, flavour text and effect description, then plays a fade
 * animation. WriteTextWithFade is blocked while a write is in progress or when the same tile id is
 * already shown. ResetTextAnimation clears the in-progress flag and the description builder before
 * the next write. Keyword tokens in the description are replaced with their localized
 * replacements. Reset restores the default prompt on the user's turn in single-player games.
 */
using UnityEngine;
using TMPro;
using System.Text;

public class DialogDescription : MonoBehaviour
{
	[SerializeField] KeyWordText[] KeyWords;

	[SerializeField] TextMeshPro m_TitleText;
	[SerializeField] TextMeshPro m_DescriptionText;
	[SerializeField] TextMeshPro m_TypeText;
	[SerializeField] TextMeshPro m_PowerText;
	[SerializeField] TextMeshPro m_FlavorText;
	[SerializeField] Animator m_Animator;
	[SerializeField] TextMeshPro m_YouTurnText;
	[SerializeField] TextMeshPro m_ScoreText;
	[SerializeField] SettingsController m_Settings;
	[SerializeField] GameEventListener[] Listeners;
	[SerializeField] GameConfiguration GameConfiguration;

	[SerializeField] LocalizationIds DefaultTextDescription = LocalizationIds.DefaultDescription;
	[SerializeField] LocalizationIds YouCanClick = LocalizationIds.YouCanClickForAbilities;
	[SerializeField] LocalizationIds LocalizationScore;
	[SerializeField] LocalizationIds LocalizationType;

	string animationName = "fade_text_description";

	StringBuilder m_StringBuilder = new StringBuilder ();

	string colon = ": ";
	string space = " ";
	string breakline = "\n";


	bool m_IsWriting;
	int m_CurrentId;
	bool FirstAlert;

	void Awake ()
	{
		m_Settings.SwapFontMethod += ChangeFont;
		// Replaces the serialized array with every GameEventListener on the parent;
		// RemoveListeners disables these.
		Listeners = this.transform.parent.GetComponents<GameEventListener> ();

	}

	void Start ()
	{
		foreach (KeyWordText key in KeyWords) {
			key.Localize ();
		}
	}

	public void WriteTextWithFade (TileModel model)
	{	
		if (!m_IsWriting && m_CurrentId != model.Id) {
			// In single-player mode, FirstAlert is still false on the very first call, so that
			// call writes nothing. It then sets the flag, and later calls write text. Local
			// two-player mode writes from the first call.
			if (FirstAlert || GameConfiguration.IsLocal2Players) {
				m_IsWriting = true;
				m_CurrentId = model.Id;

				m_TitleText.text = model.NameTile;
				// Ids of 3 and below get only a title, so their description is whatever the
				// builder already holds.
				if (model.Id > 3) {
					m_PowerText.text = Localization.Instance.Get (LocalizationScore) + colon + space + model.DefaultPowerText;
					// The builder is appended to, not replaced; only ResetTextAnimation empties
					// it.
					m_StringBuilder.Append (model.Effect.Description);
					m_FlavorText.text = model.FlavorText;
					m_TypeText.text = Localization.Instance.Get (LocalizationType) + colon + model.Type;
				}

				CheckKeyWords ();

				m_DescriptionText.text = m_StringBuilder.ToString ();
				m_Animator.Play (animationName);
			}
		}

		FirstAlert = true;
	}

	public void ResetTextAnimation ()
	{
		m_IsWriting = false;
		m_StringBuilder.Length = 0;
	}


	void CheckKeyWords () {
		for (int i = 0; i < KeyWords.Length; i ++) {
			KeyWordText key = KeyWords [i];
			// Replaces every occurrence of the keyword's string form. Keywords are applied in
			// array order, so a replacement that contains a later key would be replaced again.
			m_StringBuilder.Replace (key.Value.ToString (), key.Replacement);
		}
	}

	public void RemoveListeners ()
	{
		if (Listeners.Length > 0) {
			for (int i = 0; i < Listeners.Length; i++) {
				Listeners [i].enabled = false;
			}
		}
	}

	void ChangeFont (TMP_FontAsset font)
	{
		m_PowerText.font = font;
		m_TitleText.font = font;
		m_DescriptionText.font = font;
		m_YouTurnText.font = font;
		m_ScoreText.font = font;
		m_TypeText.font = font;
	}

	public void Reset (GameState state, bool isActive)
	{
		// Applies only on the user's turn in single-player games; otherwise the texts are left as
		// they are.
		if (state.CurrentPlayer.RuntimePlayer.IsUser && !GameConfiguration.IsLocal2Players) {
			m_DescriptionText.text = Localization.Instance.Get (DefaultTextDescription) + breakline + breakline + Localization.Instance.Get (YouCanClick);
			m_PowerText.text = string.Empty;
			m_TitleText.text = string.Empty;
			m_TypeText.text = string.Empty;
			m_FlavorText.text = string.Empty;
		}
	}
}
