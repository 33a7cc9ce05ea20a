/*
 * The client side of the turn protocol. When this becomes the local player, it registers handlers
 * for begin-turn and end-turn messages and then announces itself to the server. StopTurn lets the
 * player end a turn early, and incoming turn messages are only logged.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Player : NetworkBehaviour
{
    private NetworkClient client;

    public override void OnStartLocalPlayer()
    {
        // The client is cached here, so StopTurn works only after this method has run.
        client = NetworkManager.singleton.client;

        client.RegisterHandler(NetworkProtocol.BeginTurn, OnBeganTurn);
        client.RegisterHandler(NetworkProtocol.EndTurn, OnEndedTurn);

        RegisterInGame();
    }

    private void RegisterInGame()
    {
        var message = new NetworkProtocol.RegisterPlayerInGameMessage();
        // Every client registers with the same fixed nickname; the server names players by their
        // connection instead.
        message.Nickname = "Unnamed Player";
        client.Send(NetworkProtocol.RegisterPlayerInGame, message);
    }

    public void StopTurn()
    {
        var message = new NetworkProtocol.StopTurnMessage();
        client.Send(NetworkProtocol.StopTurn, message);
    }

    private void OnBeganTurn(NetworkMessage netMsg)
    {
        NetworkProtocol.BeginTurnMessage message = netMsg.ReadMessage<NetworkProtocol.BeginTurnMessage>();
        Debug.Log("Begin turn: " + message.ActivePlayer);
        LogPlayerState(message.PlayerState);
        LogOpponentState(message.OpponentState);
    }

    private void OnEndedTurn(NetworkMessage netMsg)
    {
        NetworkProtocol.EndTurnMessage message = netMsg.ReadMessage<NetworkProtocol.EndTurnMessage>();
        Debug.Log("End turn: " + message.ActivePlayer);
    }

    private void LogPlayerState(NetworkedPlayerState state)
    {
        Debug.Log("Player Score: " + state.Player.Score);
    }

    private void LogOpponentState(NetworkedPlayerState state)
    {
        Debug.Log("Opponent Score: " + state.Player.Score);
    }

    #region UNET_VERSION_DO_NOT_MODIFY_CLASS

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Reports nothing as changed, so no state is synced through this behaviour.
        bool dirty = default;
        return dirty;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }

    #endregion
}
