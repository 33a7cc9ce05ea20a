/*
 * Defines the message ids and payload classes that the client and server exchange for turns. Each
 * message writes its fields in a fixed order and reads them back in that same order, so Serialize
 * and Deserialize must change together.
 */
using Unity;

using UnityEngine.Networking;

public static class NetworkProtocol
{
    /// <summary>
    /// The ids 1000 to 1003 pair with the message classes below through the handlers that the
    /// client and server register.
    /// </summary>
    public const short RegisterPlayerInGame = 1000;
    public const short BeginTurn = 1001;
    public const short EndTurn = 1002;
    public const short StopTurn = 1003;

    public class RegisterPlayerInGameMessage : MessageBase
    {
        public string Nickname;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Nickname);
        }

        public override void Deserialize(NetworkReader reader)
        {
            Nickname = reader.ReadString();
        }
    }

    public class BeginTurnMessage : MessageBase
    {
        public bool ActivePlayer; // Indicates if receiving player is the active player or the active opponent.
        public NetworkedPlayerState PlayerState;
        public NetworkedPlayerState OpponentState;
        public NetworkedPoolTileState PoolTileState;
        public NetworkedBoardState BoardState;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(ActivePlayer);
            // The player state is written first, then the opponent, pool and board, matching the
            // order in Deserialize below.
            GeneratedNetworkCode._WriteNetworkedPlayerState_None(writer, PlayerState);
            GeneratedNetworkCode._WriteNetworkedPlayerState_None(writer, OpponentState);
            GeneratedNetworkCode._WriteNetworkedPoolTileState_None(writer, PoolTileState);
            GeneratedNetworkCode._WriteNetworkedBoardState_None(writer, BoardState);
        }

        public override void Deserialize(NetworkReader reader)
        {
            ActivePlayer = reader.ReadBoolean();
            PlayerState = GeneratedNetworkCode._ReadNetworkedPlayerState_None(reader);
            OpponentState = GeneratedNetworkCode._ReadNetworkedPlayerState_None(reader);
            PoolTileState = GeneratedNetworkCode._ReadNetworkedPoolTileState_None(reader);
            BoardState = GeneratedNetworkCode._ReadNetworkedBoardState_None(reader);
        }
    }

    /// <summary>
    /// Sent to both players when a turn ends, with ActivePlayer telling each one whether it was the
    /// player whose turn it was.
    /// </summary>
    public class EndTurnMessage : MessageBase
    {
        public bool ActivePlayer; // Indicates if receiving player is the active player or the active opponent.

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(ActivePlayer);
        }

        public override void Deserialize(NetworkReader reader)
        {
            ActivePlayer = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// Carries no fields; receiving the StopTurn id is the whole signal.
    /// </summary>
    public class StopTurnMessage : MessageBase
    {
    }
}
