/*
 * Holds a match's full state: both players, the board, the tile pool and the turn counters.
 * SerializableGameState converts it to and from NetworkedGameState. Reading builds a snapshot that
 * carries the global abomination value and only the board tiles that neither player holds. Writing
 * rebuilds the board and player lists from a snapshot, with tile models loaded from Resources, and
 * restores CurrentPlayer and CurrentOpponent from the index. The abomination value lives in a
 * shared FloatVariable asset, so applying a snapshot changes it for everything that reads that
 * asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;

[Serializable]
public partial class GameState
{
    public NetworkedGameState SerializableGameState
    {
        get
        {
            var networkedGameState = new NetworkedGameState();
            networkedGameState.TurnCount = TurnCount;
            networkedGameState.CurrentPlayerIndex = CurrentPlayerIndex;
            networkedGameState.StartingPlayerIndex = StartingPlayerIndex;
            networkedGameState.PlayerStates = new NetworkedPlayerState[2];
            networkedGameState.PlayerStates[0] = PlayerStates[0].NetworkedPlayerState;
            networkedGameState.PlayerStates[1] = PlayerStates[1].NetworkedPlayerState;

            networkedGameState.PoolTileState = PoolTileState.NetworkedPoolTileState;
            networkedGameState.EnabledToPickThisTurn = EnabledToPickThisTurn;
            networkedGameState.PlayerTookAnAction = PlayerHasTakenAnAction;
            networkedGameState.AlreadySpawnedTilesThisTurn = PlayerHasSpawnedTilesThisTurn;

            networkedGameState.BoardState = new NetworkedBoardState();

            // The cast to int truncates the float, so 3.7 is sent as 3.
            networkedGameState.AbominationCurrentValue = (int)Resources.Load<FloatVariable>("Variables/AbominationCurrentValue").Value;

            List<NetworkedTile> networkedRuntimeTilesOnBoard = new List<NetworkedTile>();

            // Tiles on either player's board are left out, and a NetworkedTile already in the list
            // is not added again, so only unowned on-board tiles reach the snapshot.
            foreach (var tile in BoardState.Board)
            {
               if (tile.IsOnTheBoard)
               {
                  if (CurrentPlayer.PlayerBoard.Exists(x => x.BoardPosition.IsEqual(tile.BoardPosition)))
                     continue;

                  if (CurrentOpponent.PlayerBoard.Exists(x => x.BoardPosition.IsEqual(tile.BoardPosition)))
                     continue;

                  if(!networkedRuntimeTilesOnBoard.Contains(tile.NetworkedTile))
                     networkedRuntimeTilesOnBoard.Add(tile.NetworkedTile);
               }
            }

            networkedGameState.BoardState.Board = networkedRuntimeTilesOnBoard.ToArray();

            return networkedGameState;
        }

        set
        {
            // A null snapshot leaves the whole state unchanged.
            if(value != null)
            {
               var tileModels = new List<TileModel>(Resources.LoadAll<TileModel>("Models/Tiles"));
               TurnCount = value.TurnCount;
               PlayerHasTakenAnAction = value.PlayerTookAnAction;
               StartingPlayerIndex = value.StartingPlayerIndex;
               CurrentPlayerIndex = value.CurrentPlayerIndex;
               PoolTileState.NetworkedPoolTileState = value.PoolTileState;
               EnabledToPickThisTurn = value.EnabledToPickThisTurn;
               PlayerHasSpawnedTilesThisTurn = value.AlreadySpawnedTilesThisTurn;

               BoardState.Board = new List<RuntimeTile>();

               var abominationVariable = Resources.Load<FloatVariable>("Variables/AbominationCurrentValue");
               abominationVariable.Value = value.AbominationCurrentValue;

               for (int i = 0; i <value.BoardState.Board.Length; i++)
               {
                  // Each tile starts from the Id 0 model and then gets the model matching its
                  // ModelId; if no model matches, Find returns null and TileModel is set to null.
                  var runtimeTile = new RuntimeTile(tileModels.Find(x => x.Id == 0));

                  var tileModel = tileModels.Find(x => x.Id == value.BoardState.Board[i].ModelId);

                  runtimeTile.TileModel = tileModel;
                  runtimeTile.NetworkedTile = value.BoardState.Board[i];
                  runtimeTile.IsOnTheBoard = true;

                  BoardState.Board.Add(runtimeTile);
               }

               // The player list is replaced with fresh PlayerState objects, one for each
               // networked player state.
               PlayerStates = new List<PlayerState>();
               for (int i = 0; i < value.PlayerStates.Length; i++)
               {
                  var playerStare = new PlayerState();
                  PlayerStates.Add(playerStare);
                  PlayerStates[i].NetworkedPlayerState = value.PlayerStates[i];
               }

               

               CurrentPlayer = PlayerStates[CurrentPlayerIndex];
               // The opponent is the other index of two: index 0 gives 1 and index 1 gives 0, so
               // this modulo only fits a two-player list.
               CurrentOpponent = PlayerStates[(CurrentPlayerIndex + 1) % 2];
            }

        }
    }

    public List<PlayerState> PlayerStates;

    public GameState()
    {
        PlayerStates = new List<PlayerState>();
        BoardState = new BoardState();
        PoolTileState = new PoolTileState();
        EnabledToPickThisTurn = new List<Vector2>();
    }

    public int StartingPlayerIndex;
    public int CurrentPlayerIndex;
    public int TurnCount;
    public bool PlayerHasTakenAnAction;
    public bool PlayerHasSpawnedTilesThisTurn;
    public BoardState BoardState;
    public PoolTileState PoolTileState;
    public PlayerState CurrentPlayer;
    public PlayerState CurrentOpponent;
    public float MatchTime;
    public List<Vector2> EnabledToPickThisTurn;

    /// <summary>
    /// Every check runs, and any failed check makes the state invalid. The rules are exactly two
    /// players, exactly six pool ids, and both the current player and the opponent set.
    /// </summary>
    public bool IsValid
    {
        get
        {
            var isValid = true;

            if (PlayerStates == null || PlayerStates.Count != 2)
                isValid = false;

            if (PoolTileState == null || PoolTileState.PoolTileModelIds.Count != 6)
                isValid = false;

            if (CurrentPlayer == null || CurrentOpponent == null)
                isValid = false;

            return isValid;
        }
    }

    public bool BoardDeadLock;

   public AIBehaviours AiBehaviour;

    /// <summary>
    /// Lists both scores, each player's board, the shared board, the pool ids, both player names
    /// and every EnabledToPickThisTurn entry, one part per line.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("P1 Score: " + PlayerStates[0].RuntimePlayer.Score);
        stringBuilder.Append("\nP2 Score: " + PlayerStates[1].RuntimePlayer.Score);

        stringBuilder.Append("\nRuntime Board P1: ");
        foreach (var item in PlayerStates[0].PlayerBoard)
        {
            stringBuilder.Append(item.TileModel.NameTile + " ");
        }

        stringBuilder.Append("\nRuntime Board P2: ");
        foreach (var item in PlayerStates[1].PlayerBoard)
        {
            stringBuilder.Append(item.TileModel.NameTile + " ");
        }

        stringBuilder.Append("\nRuntime Board: ");
        foreach (var item in BoardState.Board)
        {
            stringBuilder.Append(item.TileModel.NameTile + " ");
        }

        stringBuilder.Append("\nPool Tile State: ");
        foreach (var item in PoolTileState.PoolTileModelIds)
        {
            stringBuilder.Append(item + " ");
        }

        stringBuilder.Append("\nCurrent Player: " + CurrentPlayer.RuntimePlayer.Name);
        stringBuilder.Append("\nCurrent Opponent: " + CurrentOpponent.RuntimePlayer.Name);

        foreach (var item in EnabledToPickThisTurn)
            stringBuilder.Append("\nChosenTiles: " + item.x + " " + item.y);
        return stringBuilder.ToString();
    }
}
