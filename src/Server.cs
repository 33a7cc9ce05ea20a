/*
 * Runs a two-player match on the server. Each RegisterPlayerInGame message from a new connection
 * adds a player, and the second one starts the game. A coroutine then loops: it sends begin-turn
 * to both players, waits TurnDuration seconds, sends end-turn and swaps who plays. A StopTurn
 * message from the current player cuts the wait short by ending the turn and restarting the loop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

public class Server : NetworkBehaviour
{
    private const float TurnDuration = 5f;
    [SerializeField]
    private int m_CurrentPlayerIndex;
    private GameState gameState = new GameState();
    /// <summary>
    /// Maps each player to its connection, so messages can be addressed to a player and incoming
    /// ones matched back to their sender.
    /// </summary>
    private Dictionary<PlayerState, NetworkConnection> playerConnections = new Dictionary<PlayerState, NetworkConnection>();
    /// <summary>
    /// Holds the running turn loop so that a stopped turn can cancel it before a new one starts.
    /// </summary>
    private Coroutine turnCoroutine;

    public override void OnStartServer()
    {
        NetworkServer.RegisterHandler(NetworkProtocol.RegisterPlayerInGame, OnRegisteredPlayerInGame);
        NetworkServer.RegisterHandler(NetworkProtocol.StopTurn, OnStoppedTurn);
    }

    private void OnRegisteredPlayerInGame(NetworkMessage netMsg)
    {
        NetworkProtocol.RegisterPlayerInGameMessage message = netMsg.ReadMessage<NetworkProtocol.RegisterPlayerInGameMessage>();
        Debug.Log("Player registered into the server.");
        // A connection that registers again is ignored, so one client cannot fill both seats.
        if (!playerConnections.ContainsValue(netMsg.conn))
        {
            var newPlayerState = new PlayerState();
            newPlayerState.RuntimePlayer.Name = netMsg.conn.ToString();
            gameState.PlayerStates.Add(newPlayerState);
            playerConnections.Add(newPlayerState, netMsg.conn);

            // If it's the second player that has been registered, start game.
            if (gameState.PlayerStates.Count == 2)
            {
                Debug.Log("Begin game...");
                BeginGame();
            }
        }
    }

    public void OnStoppedTurn(NetworkMessage netMsg)
    {
        NetworkProtocol.StopTurnMessage message = netMsg.ReadMessage<NetworkProtocol.StopTurnMessage>();

        // If message is from the current player, finish turn and start next one.
        if (playerConnections[gameState.CurrentPlayer] == netMsg.conn)
        {
            if (turnCoroutine != null)
            {
                // Stopping the old loop first keeps two loops from sending turns at the same time.
                StopCoroutine(turnCoroutine);
            }

            // EndTurn swaps the current player. The new loop then opens with BeginTurn for the
            // other player straight away, without the usual wait.
            EndTurn();
            turnCoroutine = StartCoroutine(BeginGameAsync());
        }
    }

    private void BeginGame()
    {
        m_CurrentPlayerIndex = 0;
        gameState.CurrentPlayer = gameState.PlayerStates[m_CurrentPlayerIndex];
        // With two players, 1 minus the index picks the other one: 0 gives 1, and 1 gives 0.
        gameState.CurrentOpponent = gameState.PlayerStates[1 - m_CurrentPlayerIndex];
        InitializeGame();
        turnCoroutine = StartCoroutine(BeginGameAsync());
    }

    private void BeginTurn()
    {
        PlayerState playerState = gameState.CurrentPlayer;
        PlayerState opponentState = gameState.CurrentOpponent;
        // The same message object is sent twice, with its fields reassigned between the two sends.
        var message = new NetworkProtocol.BeginTurnMessage {ActivePlayer = true};

        // Send 'begin turn' to the current player
        message.PlayerState = GetPlayerState(playerState);
        message.OpponentState = GetOpponentState(opponentState);
        NetworkServer.SendToClient(playerConnections[gameState.CurrentPlayer].connectionId,
            NetworkProtocol.BeginTurn, message);

        // Send 'begin turn' to the current opponent, so that they can see the player's pool.
        message.ActivePlayer = false;
        // The opponent sees the same turn from its own side: ActivePlayer is false and the two
        // states are swapped.
        message.PlayerState = GetPlayerState(opponentState);
        message.OpponentState = GetOpponentState(playerState);
        NetworkServer.SendToClient(playerConnections[gameState.CurrentOpponent].connectionId,
            NetworkProtocol.BeginTurn, message);
    }

    private void EndTurn()
    {
        var message = new NetworkProtocol.EndTurnMessage {ActivePlayer = true};
        NetworkServer.SendToClient(playerConnections[gameState.CurrentPlayer].connectionId,
            NetworkProtocol.EndTurn, message);

        message.ActivePlayer = false;
        NetworkServer.SendToClient(playerConnections[gameState.CurrentOpponent].connectionId,
            NetworkProtocol.EndTurn, message);
        
        // Roles swap only after both end-turn messages have gone out, so those messages reach the
        // players of the turn that just ended.
        m_CurrentPlayerIndex = 1 - m_CurrentPlayerIndex;
        gameState.CurrentPlayer = gameState.PlayerStates[m_CurrentPlayerIndex];
        gameState.CurrentOpponent = gameState.PlayerStates[1 - m_CurrentPlayerIndex];
    }

    private IEnumerator BeginGameAsync()
    {
        // Runs until stopped, with each pass being one turn of TurnDuration seconds: 5 seconds for
        // player 0, then 5 for player 1, and so on.
        while (true)
        {
            BeginTurn();
            yield return new WaitForSeconds(TurnDuration);
            EndTurn();
        }
    }

    private void InitializeGame()
    {
        print("Initialize Game");
    }

    private NetworkedPlayerState GetPlayerState(PlayerState player)
    {
        NetworkedPlayerState state;

        // Returns a state that wraps a fresh NetworkedPlayer, so its score reads 0 and its name is
        // null.
        state = new NetworkedPlayerState
        {
            Player = new NetworkedPlayer(),
        };

        return state;
    }

    private NetworkedPlayerState GetOpponentState(PlayerState player)
    {
        NetworkedPlayerState state;

        state = new NetworkedPlayerState
        {
            Player = new NetworkedPlayer(),
        };

        return state;
    }

    #region UNET_VERSION_DO_NOT_MODIFY_CLASS

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Reports nothing as changed, so this behaviour syncs no state.
        bool dirty = default;
        return dirty;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }

    #endregion
}
