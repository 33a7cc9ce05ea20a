using System;

[Serializable]
public struct NetworkedPoolTileState
{
    public int[] PoolTileIds;
}
