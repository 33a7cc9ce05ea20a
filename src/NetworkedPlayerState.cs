using System;

[Serializable]
public struct NetworkedPlayerState
{
    public NetworkedPlayer Player;
    public NetworkedTile[] Board;
}
