/*
 * A serializable snapshot of a whole match: the tile pool, the players, the board, the turn
 * counters and the board positions that can be picked this turn. The constructor creates that list
 * so new instances start with it empty rather than null.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public partial class NetworkedGameState
{
    [SerializeField]
    public NetworkedPoolTileState PoolTileState;

    [SerializeField]
    public NetworkedPlayerState[] PlayerStates;

    [SerializeField]
    public NetworkedBoardState BoardState;
    
    public int TurnCount = default;
    public int StartingPlayerIndex = default;
    public int CurrentPlayerIndex = default;
    public bool PlayerTookAnAction;
    public bool AlreadySpawnedTilesThisTurn = default;
    public int AbominationCurrentValue = default;
    public List<Vector2> EnabledToPickThisTurn;

    public NetworkedGameState()
    {
        EnabledToPickThisTurn = new List<Vector2>();
    }
}
