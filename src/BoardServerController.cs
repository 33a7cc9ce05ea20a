/*
 * Server-side board for a match. The constructor and Reset build a full grid of tiles from the
 * first fog model, trim it to LayerQuantity rings around the centre, and assign ring tile models
 * counted from the end of FogLayers. Each turn a pick method chooses positions, marks new tiles as
 * on the board or buffs tiles already there, and returns the positions as column and row pairs.
 * The leaderboard receives each buffed tile's new power.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BoardServerController
{
    [SerializeField] private BoardState m_BoardServerState = new BoardState();
    [SerializeField] private BoardModel m_BoardModel = null;
    [SerializeField] private Leaderboard m_BuffTile = null;

    public BoardServerController(BoardModel model, Leaderboard bufftile)
    {
        m_BuffTile = bufftile;
        m_BoardModel = model;
        Reset();
    }

    /// <summary>
    /// Discards every tile and rebuilds the board from the first fog model.
    /// </summary>
    public void Reset()
    {
        m_BoardServerState.Board = new List<RuntimeTile>();
        CreateNewGameCubeCordinatesMap(m_BoardModel.FogLayers[0]);
    }

    /// <summary>
    /// Appends a tile with TimeUntilDie 0 for each grid cell, then replaces the board with the
    /// subset within LayerQuantity of the centre and assigns ring models.
    /// </summary>
    public void CreateNewGameCubeCordinatesMap(TileModel fogModel)
    {
        for (int x = 0; x < m_BoardModel.NumColumns; x++)
        {
            for (int y = 0; y < m_BoardModel.NumRows; y++)
            {
                CubicCoordinates cordinates = new CubicCoordinates(x, y);
                RuntimeTile tile = new RuntimeTile(fogModel);
                tile.BoardPosition = cordinates;
                tile.TileModel = fogModel;
                tile.TimeUntilDie = 0;
                m_BoardServerState.Board.Add(tile);
            }
        }

        m_BoardServerState.Board = BoardTileManipulation.GetRuntimeTileRange((int)m_BoardModel.CenterTilePosition.x, (int)m_BoardModel.CenterTilePosition.y, m_BoardModel.LayerQuantity, true, m_BoardServerState.Board);
        DefineLayerScores();
    }

    /// <summary>
    /// Gives the centre the last FogLayers model. Pass n then assigns a model to tiles returned for
    /// radius n+1 but not for radius n. Passes 0, 1 and 2 use the second-, third- and
    /// fourth-to-last models, and any later pass reuses the second-to-last. Tiles reached by no
    /// pass keep the model passed to CreateNewGameCubeCordinatesMap. With LayerQuantity 3 or more,
    /// FogLayers needs at least four entries.
    /// </summary>
    private void DefineLayerScores()
    {
        RuntimeTile center = BoardTileManipulation.GetRuntimeTile((int)m_BoardModel.CenterTilePosition.x, (int)m_BoardModel.CenterTilePosition.y, m_BoardServerState.Board);
        center.TileModel = m_BoardModel.FogLayers[m_BoardModel.FogLayers.Length - 1];

        TileModel tileModel;
        RuntimeTile tile = null;
        for (int layerCount = 0; layerCount < m_BoardModel.LayerQuantity; layerCount++)
        {
            switch (layerCount)
            {
                case 0: tileModel = m_BoardModel.FogLayers[m_BoardModel.FogLayers.Length - 2]; break;
                case 1: tileModel = m_BoardModel.FogLayers[m_BoardModel.FogLayers.Length - 3]; break;
                case 2: tileModel = m_BoardModel.FogLayers[m_BoardModel.FogLayers.Length - 4]; break;
                default: tileModel = m_BoardModel.FogLayers[m_BoardModel.FogLayers.Length - 2]; break;
            }

            List<RuntimeTile> tilesGreaterRadius = BoardTileManipulation.GetRuntimeTileRange(center.BoardPosition, (layerCount + 1), false, m_BoardServerState.Board);
            List<RuntimeTile> tilesEqualSmallRadius = BoardTileManipulation.GetRuntimeTileRange(center.BoardPosition, layerCount, false, m_BoardServerState.Board);
            for (int i = 0; i < tilesGreaterRadius.Count; i++)
            {
                tile = tilesGreaterRadius[i];
                if (!tilesEqualSmallRadius.Contains(tile))
                {
                    tile.TileModel = tileModel;
                }
            }
        }
    }

    public BoardState BoardState
    {
        get
        {
            return m_BoardServerState;
        }
        // Replaces the tile at each incoming position with the incoming tile object and marks it
        // on the board. Positions not found are simply added. Replaced tiles move to the end of
        // the list.
        set
        {
            foreach (var tile in value.Board)
            {
                RuntimeTile original = m_BoardServerState.Board.Find(x => x.BoardPosition.IsEqual(tile.BoardPosition));
                m_BoardServerState.Board.Remove(original);
                m_BoardServerState.Board.Add(tile);
                tile.IsOnTheBoard = true;
            }
        }
    }

    public List<Vector2> OnBeginGame()
    {
        return GetPicksForFirstTurn();
    }


    public List<Vector2> OnBeganTurn(int turnCount)
    {
        return GetPicksForRegularTurn();
    }

    private List<Vector2> GetPicksForFirstTurn()
    {
        List<Vector2> enabledThisTurn = new List<Vector2>();

        // Picks a random tile whose Power is 7 when Level is above 2, otherwise 5, then a random
        // empty neighbour with Power 5. Both lists must be non-empty. The integer Random.Range
        // excludes its upper bound, so the index runs from 0 to Count-1.
        int power = m_BoardModel.Level > 2 ? 7 : 5;
        List<RuntimeTile> tiles = m_BoardServerState.Board.FindAll(tile => tile.Power == power);
        int number = UnityEngine.Random.Range(0, (tiles.Count));

        RuntimeTile randomPick = tiles[number];
        enabledThisTurn.Add(new Vector2(randomPick.X, randomPick.Y));

        List<RuntimeTile> neightboors = BoardTileManipulation.GetEmptyNeightboors(randomPick.BoardPosition, m_BoardServerState.Board);
        tiles = neightboors.FindAll(tile => tile.Power == 5);

        number = UnityEngine.Random.Range(0, (tiles.Count));
        RuntimeTile neightboorRandomPicked = tiles[number];
        enabledThisTurn.Add(new Vector2(neightboorRandomPicked.X, neightboorRandomPicked.Y));

        neightboorRandomPicked.IsOnTheBoard = true;
        randomPick.IsOnTheBoard = true;

        return enabledThisTurn;
    }
    /// <summary>
    /// Builds a duplicate-free list of off-board neighbours of border tiles. Each of
    /// HowManyPicksEachTurn picks takes a random candidate, or a random empty tile once candidates
    /// run out. Picked tiles already on the board are buffed and reported, and the rest are placed.
    /// With 3 picks and 2 candidates, both candidates are placed and the third pick is an empty
    /// tile. If both lists are empty, fewer positions are returned.
    /// </summary>
    private List<Vector2> GetPicksForRegularTurn()
    {
        List<Vector2> enabledThisTurn = new List<Vector2>();
        List<RuntimeTile> collectTiles = new List<RuntimeTile>();
        List<RuntimeTile> picks = new List<RuntimeTile>();

        List<RuntimeTile> emptyTiles = m_BoardServerState.Board.FindAll(tile => tile.IsEmpty);
        List<RuntimeTile> tilesOnTheBoard = m_BoardServerState.Board.FindAll(tile => tile.IsOnTheBoard);
        // A tile counts as border when at least one neighbour is not on the board.
        List<RuntimeTile> tilesOnBorder = tilesOnTheBoard.FindAll(tile => BoardTileManipulation.GetNeightboors(tile.BoardPosition, m_BoardServerState.Board).FindAll(y => !y.IsOnTheBoard).Count > 0);

        foreach (var tile in tilesOnBorder)
        {
            List<RuntimeTile> offBoardNeighbours = BoardTileManipulation.GetOffTheBoardNeightboors(tile.BoardPosition, m_BoardServerState.Board);
            // Neighbouring border tiles share off-board neighbours, so tiles already collected are
            // skipped.
            offBoardNeighbours = offBoardNeighbours.FindAll(x => !picks.Contains(x));
            picks.AddRange(offBoardNeighbours);
        }

        for (int i = 0; i < m_BoardModel.HowManyPicksEachTurn; i++)
        {
            if (picks.Count > 0)
            {
                int random = UnityEngine.Random.Range(0, picks.Count);
                RuntimeTile randomTile = picks[random];

                enabledThisTurn.Add(new Vector2(randomTile.X, randomTile.Y));

                picks.Remove(randomTile);
                // Also removed from emptyTiles, so the fallback branch cannot pick the same tile
                // again.
                emptyTiles.Remove(randomTile);
                collectTiles.Add(randomTile);
            }
            else if(emptyTiles.Count > 0)
            {
                int random = UnityEngine.Random.Range(0, emptyTiles.Count);
                RuntimeTile randomTile = emptyTiles[random];

                enabledThisTurn.Add(new Vector2(randomTile.X, randomTile.Y));

                emptyTiles.Remove(randomTile);
                collectTiles.Add(randomTile);
            }
        }

        for (int i = 0; i < collectTiles.Count; i++)
        {
            if (collectTiles[i].IsOnTheBoard)
            {
                collectTiles[i].Power += m_BoardModel.HowMuchPowerWillBuffEachTime;
                m_BuffTile.ChangeMetricLargeBetter(collectTiles[i].Power);
            }
            else
            {
                collectTiles[i].IsOnTheBoard = true;
            }
        }
        return enabledThisTurn;
    }

    public RuntimeTile GetRuntimeTile(CubicCoordinates boardPosition)
    {
        return BoardTileManipulation.GetRuntimeTile(boardPosition, m_BoardServerState.Board);
    }

}
