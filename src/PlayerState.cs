/*
 * Holds one player's name, score and owned tiles, and converts them to and from the
 * NetworkedPlayerState form. Reading NetworkedPlayerState copies each tile's NetworkedTile into an
 * array. Assigning it rebuilds the board from those tiles, looking up each model by Id among the
 * TileModel assets under Resources/Models/Tiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerState
{
    public RuntimePlayer RuntimePlayer = new RuntimePlayer();
    public List<RuntimeTile> PlayerBoard = new List<RuntimeTile>();

    public PlayerState()
    {
        RuntimePlayer = new RuntimePlayer();
        PlayerBoard = new List<RuntimeTile>();
    }

    public NetworkedPlayerState NetworkedPlayerState
    {
        get
        {
            NetworkedPlayerState state = new NetworkedPlayerState();

            state.Board = new NetworkedTile[PlayerBoard.Count];

            for (int i = 0; i < PlayerBoard.Count; i++)
            {
                state.Board[i] = PlayerBoard[i].NetworkedTile;
            }

            state.Player = RuntimePlayer.SerializeablePlayer;
            return state;
        }
        set
        {
            // The model with Id 0 is the one each new RuntimeTile starts from. A ModelId with no
            // matching asset leaves TileModel null, since List.Find returns null when nothing
            // matches.
            List<TileModel> tiles = new List<TileModel>(Resources.LoadAll<TileModel>("Models/Tiles"));
            TileModel emptyModel = tiles.Find(x => x.Id == 0);
            RuntimePlayer.SerializeablePlayer = value.Player;
            PlayerBoard = new List<RuntimeTile>();

            for (int i = 0; i < value.Board.Length; i++)
            {
                RuntimeTile runtimeTile = new RuntimeTile(emptyModel);
                runtimeTile.TileModel = tiles.Find(x => x.Id == value.Board[i].ModelId);
                runtimeTile.NetworkedTile = value.Board[i];
                PlayerBoard.Add(runtimeTile);
            }
        }
    }
}
