using System;

[Serializable]
public struct NetworkedBoardState
{
    public NetworkedTile[] Board;
}
