/*
 * Turn banner. At the start of each turn it schedules two delayed calls: one shows the
 * pool-refresh text and one shows the turn text. From turn 2 on, the inspector delays are used; on
 * turn 1 both calls wait 1 second. In local two-player games, Start points the your-turn and
 * enemy-turn keys at the Player 1 and Player 2 texts.
 */
using UnityEngine;

public class DialogTurn : Dialog
{
	[SerializeField] GameConfiguration m_GameConfiguration;
	[SerializeField] float DelayForPlayerTurn;
	[SerializeField] float DelayRefreshPool;

	[SerializeField] LocalizationIds YourTurn;
	[SerializeField] LocalizationIds PutOnBoard;
	[SerializeField] LocalizationIds EnemyTurn;
	[SerializeField] LocalizationIds RefreshPool;
	[SerializeField] LocalizationIds Player1Turn;
	[SerializeField] LocalizationIds Player2Turn;
	[SerializeField] LocalizationIds PoolTile;


	protected override void Start ()
	{
		// base.Start must run first, because it fills the dictionary that the aliases below read
		// from.
		base.Start ();
		if (m_GameConfiguration.IsLocal2Players) {
			m_AllTurnTextDialogs ["Your Turn!"] = m_AllTurnTextDialogs ["Player 1's Turn!"];
			m_AllTurnTextDialogs ["Enemy's Turn!"] = m_AllTurnTextDialogs ["Player 2's Turn!"];
		}
	}

	public override void OnInitializeGame()
	{
	}

	public override void OnBeganTurn (GameState state, bool isActive)
	{
		float time = state.TurnCount > 1 ? DelayRefreshPool : 1;

		LeanTween.delayedCall (time, ShowRefreshPoolText);

		time = state.TurnCount > 1 ? DelayForPlayerTurn : 1;

		System.Action OnComplete = () => {
			WaitForDelay (state, isActive);
		};

		LeanTween.delayedCall (time, OnComplete);
	}

	void ShowRefreshPoolText ()
	{
		m_TextDialog.text = m_AllTurnTextDialogs ["Update Pool"];
	}

	void WaitForDelay (GameState state, bool isActive)
	{
		// For the active side, turn 1 and local two-player games show the your-turn text with an
		// endless ping-pong bounce (-1 loops); later single-player turns show the pool prompt
		// instead. The inactive side always sees the enemy-turn text and bounces only in local
		// two-player games.
		if (isActive) {
			if (state.TurnCount < 2 || m_GameConfiguration.IsLocal2Players) {
				// Cancelling first keeps bounce loops from stacking on the same object.
				LeanTween.cancel (this.gameObject);
				LTDescr status = Bounce();
				status.setLoopPingPong (-1);
				m_TextDialog.text = m_AllTurnTextDialogs ["Your Turn!"];
			} else {
				m_TextDialog.text = m_AllTurnTextDialogs ["Pool Tile"];
			}
		} else {
			if (m_GameConfiguration.IsLocal2Players) {
				LeanTween.cancel (this.gameObject);
				LTDescr status = Bounce();
				status.setLoopPingPong (-1);
			}
			m_TextDialog.text = m_AllTurnTextDialogs ["Enemy's Turn!"];

		}
	}
		

	/// <summary>
	/// Selecting a button stops the bounce through ResetScale. In single-player mode it also
	/// switches to the pool prompt.
	/// </summary>
	public void OnButtonSelected ()
	{
		if (!m_GameConfiguration.IsLocal2Players) {
			m_TextDialog.text = m_AllTurnTextDialogs ["Pool Tile"];
		}
		ResetScale ();
	}
		
	protected override void PopulateDictionary ()
	{
		m_AllTurnTextDialogs ["Your Turn!"] = Localization.Instance.Get (YourTurn);
		m_AllTurnTextDialogs ["Put onto the Board"] = Localization.Instance.Get (PutOnBoard);
		m_AllTurnTextDialogs ["Enemy's Turn!"] = Localization.Instance.Get (EnemyTurn);
		m_AllTurnTextDialogs ["Update Pool"] = Localization.Instance.Get (RefreshPool);
		m_AllTurnTextDialogs ["Player 1's Turn!"] = Localization.Instance.Get (Player1Turn);
		m_AllTurnTextDialogs ["Player 2's Turn!"] = Localization.Instance.Get (Player2Turn);
		m_AllTurnTextDialogs ["Pool Tile"] = Localization.Instance.Get (PoolTile);

	}
}
