/*
 * Status dialog for board and turn messages. PopulateDictionary, run by the base Start, stores the
 * localized strings under fixed keys. Each hook picks a key based on turn activity, game mode and
 * level. A key must be spelled exactly as in PopulateDictionary, or the lookup fails.
 */
using UnityEngine;

public class DialogScore : Dialog {

	[SerializeField] GameConfiguration m_GameConfiguration;
	[SerializeField] float DelayUpdateBoardOff;

	[SerializeField] LocalizationIds Board;
	[SerializeField] LocalizationIds PlayTile;
	[SerializeField] LocalizationIds EnemyPlayed;
	[SerializeField] LocalizationIds MoreTiles;
	[SerializeField] LocalizationIds YouTurn;
	[SerializeField] LocalizationIds EndofTurn;
	[SerializeField] LocalizationIds EndOfEnemyTurn;
	[SerializeField] LocalizationIds EndofYourTurn;

	public override void OnInitializeGame()
	{
		m_TextDialog.text = m_AllTurnTextDialogs ["Board"];
	}

	public override void OnEndedTurn (GameState state, bool isActive)
	{
		// In a single-player game that has not been won, the end-of-turn text distinguishes the
		// user from the enemy. Otherwise the generic text is shown.
		if (!m_GameConfiguration.PlayerWonAMatch && ! m_GameConfiguration.IsLocal2Players) {
			if (isActive) {
				m_TextDialog.text = m_AllTurnTextDialogs ["End Turn player"];
			} else {
				m_TextDialog.text = m_AllTurnTextDialogs ["End Turn enemy"];
			}
		} else {
			m_TextDialog.text = m_AllTurnTextDialogs ["End of the Turn!"];
		}
	}

	public override void OnBeganTurn (GameState state, bool isActive)
	{
		// In single-player mode, the active side sees the board prompt. Otherwise, from the second
		// turn on, the update text appears and is cleared after DelayUpdateBoardOff by the base
		// Reset. On turn 1 in that case the text is left unchanged.
		if (isActive && !m_GameConfiguration.IsLocal2Players) {
			m_TextDialog.text = m_AllTurnTextDialogs ["Board"];
		} else if (state.TurnCount > 1) {
			m_TextDialog.text = m_AllTurnTextDialogs ["Update Board"];
			LeanTween.delayedCall (DelayUpdateBoardOff, Reset);
		}
	}

	public void OnActionTaken (bool isActive)
	{
		// Action prompts appear only on board levels below 3.
		if (m_GameConfiguration.BoardModel.Level < 3) {
			if (isActive) {
				m_TextDialog.text = m_AllTurnTextDialogs ["Play Tile"];
			} else {
				m_TextDialog.text = m_AllTurnTextDialogs ["Enemy's Turn"];
			}
		}
	}
		
	protected override void PopulateDictionary ()
	{
		m_AllTurnTextDialogs ["Board"] = Localization.Instance.Get (Board);
		m_AllTurnTextDialogs ["Play Tile"] = Localization.Instance.Get (PlayTile);
		m_AllTurnTextDialogs ["Enemy's Turn"] = Localization.Instance.Get (EnemyPlayed);
		m_AllTurnTextDialogs ["Update Board"] = Localization.Instance.Get (MoreTiles);
		m_AllTurnTextDialogs ["Your Turn"] = Localization.Instance.Get (YouTurn);
		m_AllTurnTextDialogs ["End of the Turn!"] = Localization.Instance.Get (EndofTurn);
		m_AllTurnTextDialogs ["End Turn enemy"] = Localization.Instance.Get (EndOfEnemyTurn);
		m_AllTurnTextDialogs ["End Turn player"] = Localization.Instance.Get (EndofYourTurn);
	}
}
