/*
 * Connects one local player to ServerOffline and GameController. ServerOffline calls the On...
 * methods to push game events, and each one passes its arguments on to the GameController.
 * StopTurn and the TryTo... methods send the player's requests to the server with this instance
 * attached, so the server can check that the caller owns the current turn. On Start the component
 * looks up the scene's ServerOffline and registers itself. The server pairs players in the order
 * they register, so a ServerOffline must be present in the scene.
 */
using UnityEngine;

public class PlayerOffline : MonoBehaviour
{
    [SerializeField]
    protected ServerOffline    m_ServerOffline;

    [SerializeField]
    protected GameController   m_GameController;

    private void Start()
    {
        OnStartLocalPlayer();
    }

    public virtual void OnInitializeGame(GameState msg)
    {
        m_GameController.OnInitializeGame(msg);
    }

    public virtual void OnBeganTurn(GameState msg, bool isActivePlayer)
    {
        m_GameController.OnBeganTurn(msg, isActivePlayer);
    }

    public virtual void OnEndedTurn(GameState msg, bool isActivePlayer, bool isTimeout)
    {
        m_GameController.OnEndedTurn(msg, isActivePlayer, isTimeout);
    }

    public virtual void OnPlayedTileFromPosition(int poolTilePosition, CubicCoordinates positionPlayed, int modelIdFromTheChoosenButton, int newModelIdGeneratedOnTopOfPool, System.Collections.Generic.List<CubicCoordinates> targetsPositions, bool isActivePlayer, int turnCount)
    {
        // The server sends the pool slot as an int and it is cast to the PoolTilePosition enum
        // here, so slot numbers must match that enum's values.
        m_GameController.OnPlayedTileFromPosition((PoolTilePosition)poolTilePosition, positionPlayed, modelIdFromTheChoosenButton, newModelIdGeneratedOnTopOfPool, targetsPositions, isActivePlayer, turnCount);
    }

    public virtual void OnActivatedClassEffect(CubicCoordinates positionActivated, System.Collections.Generic.List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer)
    {
        // Forwards to GameController.OnActivatedPositionEffect with the same arguments, despite
        // the different method name.
        m_GameController.OnActivatedPositionEffect(positionActivated, boardAffectedPositions, isActivePlayer);
    }

    public virtual void OnShowTargetsClassEffect(CubicCoordinates positionActivated, System.Collections.Generic.List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer)
    {
        m_GameController.OnShowTargetsClassEffect(positionActivated, boardAffectedPositions, isActivePlayer);
    }

    public virtual void OnFinishGame(GameState gamestate, bool isWinner)
    {
        m_GameController.OnFinishGame(gamestate, isWinner);
    }

    public virtual void OnCountDown(GameState state, int second)
    {
        m_GameController.OnCountDown(state, second);
    }

    public virtual void OnUnPause(GameState state)
    {
        m_GameController.OnUnPause(state);
    }

    public virtual void StopTurn()
    {
        m_ServerOffline.OnStoppedTurn(this);
    }

    public virtual void TryToPlayTileInPosition(int poolTilePosition, CubicCoordinates boardPosition)
    {
        m_ServerOffline.OnPlayedPosition(this, poolTilePosition, boardPosition);
    }

    public virtual void TryToActiveTileInPosition(CubicCoordinates boardPosition)
    {
        m_ServerOffline.OnActivatedTilePosition(this, boardPosition);
    }

    public virtual void TryToShowTargetsForPosition(CubicCoordinates boardPosition)
    {
        m_ServerOffline.OnShowTargetsForPosition(this, boardPosition);
    }

    public void OnStartLocalPlayer()
    {
        RegisterInGame();
    }

    private void RegisterInGame()
    {
        // FindObjectOfType returns the first active ServerOffline it finds, so registration
        // expects one in the scene.
        m_ServerOffline = FindObjectOfType<ServerOffline>();

        m_ServerOffline.OnRegisteredPlayerInGame(this);
    }
}
