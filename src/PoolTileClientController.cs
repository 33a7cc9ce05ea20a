/*
 * Runs the pool on the client. Start builds the two animation helpers around the shared button
 * array, hides slots according to the configured pool level and locks slots 3 and above. Game
 * events then drive it: OnInitialize loads model ids from the state, OnBeganTurn plays the shift
 * chain or directly enables or disables selection, and the select and play methods forward to the
 * animation helpers. m_CurrentSelection of -1 means nothing is selected, and m_IsPoolNotChanged
 * lasts for a single turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolTileClientController : MonoBehaviour
{
    public delegate void DelegatePoolNotChanged();
    [SerializeField]
    private PoolTileButton[] m_PoolTileButtons;
    [SerializeField]
    private int m_CurrentSelection;
    [SerializeField]
    private List<TileModel> m_AllModels = new List<TileModel>();
    [SerializeField]
    private float delayForInitializeAnimation;
    [SerializeField]
    private float delayForBeganTurn;
    [SerializeField]
    private GameConfiguration m_GameConfiguration;
    [SerializeField]
    private bool m_IsPoolNotChanged;
    [SerializeField]
    private AudioGameSound m_SoundHandler;
    [SerializeField]
    private FloatVariable DelayPoolTileShiftAnim;

    private PoolTileAnimationPlayTile m_PoolTileAnimationsPlayTile;
    private PoolTileAnimationSelection m_PoolTileAnimationSelection;
    public DelegatePoolNotChanged OnPoolNotChangedEvent;

    public PoolTilePosition CurrenSelection { get { return (PoolTilePosition)m_CurrentSelection; } }

    public void Start()
    {
        m_PoolTileAnimationsPlayTile = new PoolTileAnimationPlayTile(m_PoolTileButtons,m_SoundHandler);
        m_PoolTileAnimationSelection = new PoolTileAnimationSelection(m_PoolTileButtons);

        // Level 1 hides buttons 3–5 and level 2 hides button 5; any other level keeps every button
        // active.
        switch (m_GameConfiguration.PoolTileModel.Level)
        {
            case 1:
                m_PoolTileButtons[3].gameObject.SetActive(false);
                m_PoolTileButtons[4].gameObject.SetActive(false);
                m_PoolTileButtons[5].gameObject.SetActive(false);
                break;
            case 2:
                m_PoolTileButtons[5].gameObject.SetActive(false);
                break;
        }

        for (int i = 3; i < m_PoolTileButtons.Length; ++i)
        {
            m_PoolTileButtons[i].Lock();
        }

    }

    public void OnInitialize(GameState state)
    {
        m_PoolTileAnimationSelection.MoveButtonsOutOfScreen();

        // The number of ids in the state decides how many buttons are filled. If an id matches no
        // model, Find returns null and the button ends up with no model.
        for (int i = 0; i < state.PoolTileState.PoolTileModelIds.Count; ++i)
        {
            m_PoolTileButtons[i].Clean();
            var currentModelId = state.PoolTileState.PoolTileModelIds[i];
            var tileModel = m_AllModels.Find(x => x.Id == currentModelId);
            m_PoolTileButtons[i].TileModel = tileModel;
        }

        LeanTween.delayedCall(delayForInitializeAnimation, () =>
        {
            // Moving with the disable tween brings the buttons back from off-screen to their
            // resting layout.
            m_PoolTileAnimationSelection.DisableAnimation(true);
        });
    }

    public void OnBeganTurn(GameState gamestate, bool isActivePlayer)
    {
  
        // The first turn starts at once; later turns wait DelayPoolTileShiftAnim so the pool shift
        // follows the board.
        float delayTransition = (gamestate.TurnCount) > 1 ? DelayPoolTileShiftAnim.Value : 0;

        LeanTween.delayedCall(delayTransition, 
            () => WaitUntilBoardComplete(gamestate, isActivePlayer));
    }

    private void WaitUntilBoardComplete(GameState gamestate, bool isActivePlayer)
    {
        // Setting -1 makes any next selection, even of the same slot, count as a change.
        m_CurrentSelection = -1;
        System.Action onAnimationComplete = () =>
        {
            // In local two-player games the pool is enabled for both players.
            if (isActivePlayer || m_GameConfiguration.IsLocal2Players)
            {
                EnableAnimation();
            }
            else
            {
                DisableAnimation();
            }
        };

        // These two conditions are complements, so exactly one path runs: completion happens
        // immediately here, or it happens at the end of the shift chain.
        if (gamestate.TurnCount == 1 ||
            m_IsPoolNotChanged)
        {
            onAnimationComplete();
        }
        bool playShiftAnimation = gamestate.TurnCount > 1 &&
                      !m_IsPoolNotChanged;

        if (playShiftAnimation)
        {
            m_PoolTileAnimationsPlayTile.OnBeganTurnAnimation(onAnimationComplete);
        }

        // Cleared so an unchanged pool skips the shift animation for one turn only.
        m_IsPoolNotChanged = false;
    }
    public void OnFinishGame(GameState gamestate, bool isActive)
    {
        m_PoolTileAnimationSelection.DisableAnimation(true);
    }

    public void OnPoolNotChanged()
    {
        // The flag is set before listeners are notified, so they already see the pool as
        // unchanged.
        m_IsPoolNotChanged = true;
        if (OnPoolNotChangedEvent != null)
        {
            OnPoolNotChangedEvent.Invoke();
        }
    }

    public void EnableAnimation()
    {
        m_CurrentSelection = -1;
        m_PoolTileAnimationSelection.EnableAnimation();
    }
    public void DisableAnimation()
    {
        m_CurrentSelection = -1;
        m_PoolTileAnimationSelection.DisableAnimation(false);
    }

    public void SelectTileFromPosition(int position)
    {
        //Find the position of the button. if is the current one, nothing is done
        if (m_CurrentSelection != position)
        {
            SelectTilePosition(position);
        }
    }
    /// <summary>
    /// This behaves exactly like SelectTileFromPosition.
    /// </summary>
    public void SelectTileFromPositionWithoutAnimation(int position)
    {
        //Find the position of the button. if is the current one, nothing is done
        if (m_CurrentSelection != position)
        {
            SelectTilePosition(position);
        }
    }
    private void SelectTilePosition(int position)
    {
        m_CurrentSelection = position;

        // The integer is cast straight to PoolTilePosition, so callers pass 0–2 for the three
        // selectable slots.
        m_PoolTileAnimationSelection.AnimateButtonInPosition((PoolTilePosition)position);
    }

    public void PlayTileFromPositionToWorldPosition(PoolTilePosition position, Vector3 worldPosition,
        int newModelId, System.Action PickTileOnCompleteAnimation)
    {       
        // An unknown id yields a null model, which is then passed on to the play animation.
        var newModel = m_AllModels.Find(x => x.Id == newModelId);
        m_PoolTileAnimationsPlayTile.MoveSelectionButtonToSelectedPosition(position, worldPosition, newModel, PickTileOnCompleteAnimation);
    }

}
