/*
 * Checks the game rules without a scene: hex ranges and lines on a 7 by 7 grid, the
 * TargetsResolver filters and final targets, the runtime tile's model swap and countdown, the
 * BeginTurnMessage round trip and SaveSystem. Tiles are built from fresh ScriptableObject models
 * with the power and lifetime each test needs. Cells turns a tile set into sorted "x,y" strings,
 * so results compare regardless of order. Describe flattens a message into one string so that
 * every field is compared at once.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Builds a fresh model instance, so tests never touch shared assets; the lifetime defaults to
    /// Permanent.
    /// </summary>
    static T Model<T>(int id, int power, TemporalType life = TemporalType.Permanent) where T : TileModel
    {
        T model = ScriptableObject.CreateInstance<T>();
        model.Id = id;
        model.DefaultPower = power;
        model.TimeUntilToDie = life;
        return model;
    }

    static RuntimeTile Tile(TileModel model, int x, int y, bool onBoard = true, int? power = null)
    {
        // Assigning TileModel resets power to the model's default, so an explicit power is set
        // afterwards.
        var tile = new RuntimeTile(model) { TileModel = model, BoardPosition = new CubicCoordinates(x, y), IsOnTheBoard = onBoard };
        if (power.HasValue)
            tile.Power = power.Value;
        return tile;
    }

    static List<RuntimeTile> Grid()
    {
        // All 49 cells share one empty model with power 1.
        EmptyTile fog = Model<EmptyTile>(0, 1);
        var grid = new List<RuntimeTile>();
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 7; y++)
                grid.Add(Tile(fog, x, y));
        return grid;
    }

    static string Cells(IEnumerable<RuntimeTile> tiles)
    {
        // Sorting is by string, which matches numeric order only while both coordinates are single
        // digits, as on this grid.
        return string.Join(" ", tiles.Select(t => t.X + "," + t.Y).OrderBy(s => s));
    }

    static string Describe(NetworkedTile[] board)
    {
        return string.Join(";", board.Select(t => $"{t.ModelId} {t.Power} {t.BoardPosition.x},{t.BoardPosition.y} {t.TimeUntilDie}"));
    }

    static string Describe(NetworkProtocol.BeginTurnMessage m)
    {
        // Joins the active flag, both players' names, scores and boards, the pool ids and the
        // shared board with "|".
        return $"{m.ActivePlayer}|{m.PlayerState.Player.Name} {m.PlayerState.Player.Score} {Describe(m.PlayerState.Board)}"
            + $"|{m.OpponentState.Player.Name} {m.OpponentState.Player.Score} {Describe(m.OpponentState.Board)}"
            + $"|{string.Join(",", m.PoolTileState.PoolTileIds)}|{Describe(m.BoardState.Board)}";
    }

    static NetworkedTile Net(int id, int power, int x, int y, int life)
    {
        return new NetworkedTile { ModelId = id, Power = power, BoardPosition = new Vector2(x, y), TimeUntilDie = life };
    }

    [Fact]
    public void BeginTurnMessageReadsBackWhatWasWritten()
    {
        var sent = new NetworkProtocol.BeginTurnMessage
        {
            ActivePlayer = true,
            PlayerState = new NetworkedPlayerState { Player = new NetworkedPlayer { Name = "Ana", Score = -7 }, Board = new[] { Net(5, 3, 3, 4, -1), Net(9, -2, 2, 3, 2) } },
            OpponentState = new NetworkedPlayerState { Player = new NetworkedPlayer { Name = "AI", Score = 300 }, Board = new[] { Net(6, 200, 4, 2, 1) } },
            PoolTileState = new NetworkedPoolTileState { PoolTileIds = new[] { 5, 6, 5, 4, 13, 7 } },
            BoardState = new NetworkedBoardState { Board = new[] { Net(2, 5, 3, 2, 0), Net(3, 8, 3, 3, 0) } }
        };
        var writer = new NetworkWriter();
        // Serializing into a writer and reading its bytes back must reproduce every field,
        // negative scores and lifetimes included.
        sent.Serialize(writer);

        var received = new NetworkProtocol.BeginTurnMessage();
        received.Deserialize(new NetworkReader(writer.ToArray()));

        Assert.Equal(Describe(sent), Describe(received));
    }

    [Fact]
    public void RangesAndNeighboursFollowTheHexGrid()
    {
        List<RuntimeTile> grid = Grid();
        var centre = new CubicCoordinates(3, 3);

        // With the centre included, radius 1 gives 1 + 6 = 7 cells, and radius 3 gives 1 + 6 + 12
        // + 18 = 37.
        Assert.Equal(7, BoardTileManipulation.GetRuntimeTileRange(3, 3, 1, true, grid).Count);
        Assert.Equal(37, BoardTileManipulation.GetRuntimeTileRange(3, 3, 3, true, grid).Count);
        // Without the centre, radius 1 is exactly the six neighbours.
        Assert.Equal("2,3 2,4 3,2 3,4 4,2 4,3", Cells(BoardTileManipulation.GetRuntimeTileRange(centre, 1, false, grid)));
        Assert.Equal("2,3 2,4 3,2 3,4 4,2 4,3", Cells(BoardTileManipulation.GetNeightboors(centre, grid)));
        // At the corner the grid clips the range to the cell itself and two neighbours.
        Assert.Equal("0,0 0,1 1,0", Cells(BoardTileManipulation.GetRuntimeTileRange(0, 0, 1, true, grid)));
        Assert.Equal("0,1 1,0", Cells(BoardTileManipulation.GetNeightboors(new CubicCoordinates(0, 0), grid)));
    }

    [Fact]
    public void LinesRunThroughThePositionWithoutIt()
    {
        List<RuntimeTile> grid = Grid();
        var at = new CubicCoordinates(1, 2);

        // The horizontal line keeps y = 2. The decreasing diagonal keeps x = 1, and the increasing
        // one keeps x + y = 3; each leaves out the position itself.
        Assert.Equal("0,2 2,2 3,2 4,2 5,2 6,2", Cells(BoardTileManipulation.GetAllHorizontal(at, grid)));
        Assert.Equal("1,0 1,1 1,3 1,4 1,5 1,6", Cells(BoardTileManipulation.GetAllDiagonalDecrescent(at, grid)));
        Assert.Equal("0,3 2,1 3,0", Cells(BoardTileManipulation.GetAllDiagonalCrescent(at, grid)));
    }

    [Fact]
    public void OwnershipFilterTakesTheFlaggedBoards()
    {
        MinionTile minion = Model<MinionTile>(5, 2);
        var mine = new PlayerState();
        mine.PlayerBoard.Add(Tile(minion, 1, 1));
        var theirs = new PlayerState();
        theirs.PlayerBoard.Add(Tile(minion, 2, 2));
        var effect = ScriptableObject.CreateInstance<BuffMinionTileEffect>();

        string Owned(bool ally, bool enemy)
        {
            effect.AffectsAllyTiles = ally;
            effect.AffectsEnemyTiles = enemy;
            return Cells(TargetsResolver.ApplyOwnershipFilter(mine, theirs, effect));
        }

        // Either flag alone picks that side's board, and clearing both gives the same result as
        // setting both.
        Assert.Equal("1,1", Owned(true, false));
        Assert.Equal("2,2", Owned(false, true));
        Assert.Equal("1,1 2,2", Owned(true, true));
        Assert.Equal("1,1 2,2", Owned(false, false));
    }

    [Fact]
    public void EmptinessFiltersTakeTheFlaggedEmptyCells()
    {
        EmptyTile fog = Model<EmptyTile>(1, 3);
        var board = new List<RuntimeTile>
        {
            Tile(fog, 1, 3), Tile(fog, 3, 4), Tile(fog, 4, 3, false), Tile(Model<MinionTile>(5, 2), 2, 3)
        };
        var effect = ScriptableObject.CreateInstance<BuffMinionTileEffect>();
        var at = new CubicCoordinates(3, 3);

        string First(bool onBoard, bool future)
        {
            effect.AffectsEmptyTiles = onBoard;
            effect.AffectsFutureEmptyTiles = future;
            return Cells(TargetsResolver.ApplyEmptynessFirstFilter(board, effect));
        }

        // Flags pick empty cells on the board, empty cells off it, or both; with neither flag
        // nothing is kept, and the minion never is.
        Assert.Equal("1,3 3,4", First(true, false));
        Assert.Equal("4,3", First(false, true));
        Assert.Equal("1,3 3,4 4,3", First(true, true));
        Assert.Equal("", First(false, false));

        // The second filter returns nothing until FinalTargetsAffectEmpty is set; after that, its
        // result depends on Target.
        Assert.Equal("", Cells(TargetsResolver.ApplyEmptynessSecondFilter(board, at, effect)));
        effect.FinalTargetsAffectEmpty = true;
        effect.Target = TileEffectTargetType.BiggestHorizontal;
        Assert.Equal("1,3", Cells(TargetsResolver.ApplyEmptynessSecondFilter(board, at, effect)));
        effect.Target = TileEffectTargetType.AllAround;
        Assert.Equal("1,3 3,4", Cells(TargetsResolver.ApplyEmptynessSecondFilter(board, at, effect)));
    }

    [Fact]
    public void FinalTargetsFollowTheTargetType()
    {
        MinionTile minion = Model<MinionTile>(5, 2);
        var tiles = new List<RuntimeTile>
        {
            Tile(minion, 3, 3, power: 2), Tile(minion, 2, 3, power: 9), Tile(minion, 5, 3, power: 1), Tile(minion, 3, 4, power: 12)
        };
        var at = new CubicCoordinates(3, 3);

        Assert.Equal("3,3", Cells(TargetsResolver.GetFinalTargets(TileEffectTargetType.Itself, at, tiles)));
        // Biggest picks power 12 at 3,4. The horizontal targets leave out 3,3 itself, so
        // BiggestHorizontal compares 9 against 1 and picks 2,3.
        Assert.Equal("3,4", Cells(TargetsResolver.GetFinalTargets(TileEffectTargetType.Biggest, at, tiles)));
        Assert.Equal("2,3", Cells(TargetsResolver.GetFinalTargets(TileEffectTargetType.BiggestHorizontal, at, tiles)));
        Assert.Equal("2,3 5,3", Cells(TargetsResolver.GetFinalTargets(TileEffectTargetType.AllHorizontal, at, tiles)));
    }

    [Fact]
    public void MinionEffectReachesOnlyAlliedMinionsAround()
    {
        MinionTile minion = Model<MinionTile>(5, 2);
        var effect = ScriptableObject.CreateInstance<BuffMinionTileEffect>();
        effect.Target = TileEffectTargetType.AllAround;
        effect.AffectsAllyTiles = true;
        minion.Effect = effect;
        var mine = new PlayerState();
        mine.PlayerBoard.AddRange(new[] { Tile(minion, 3, 4), Tile(Model<ClassTile>(7, 2), 2, 3), Tile(minion, 0, 0) });
        var theirs = new PlayerState();
        theirs.PlayerBoard.Add(Tile(minion, 4, 3));

        // Only the allied minion next to 3,3 is hit: the class tile is not a minion, 0,0 is out of
        // range and 4,3 belongs to the enemy.
        List<RuntimeTile> targets = TargetsResolver.GetAllAffectedTargets(Tile(minion, 3, 3), new CubicCoordinates(3, 3), mine, theirs, new BoardState());

        Assert.Equal("3,4", Cells(targets));
    }

    [Fact]
    public void RuntimeTileModelAndCountdown()
    {
        var tile = new RuntimeTile(Model<EmptyTile>(0, 1)) { Power = 9, TimeUntilDie = 0 };
        // Swapping the model resets power to its default of 2 and sets the countdown to 3 for
        // ThreeTurns.
        tile.TileModel = Model<MinionTile>(5, 2, TemporalType.ThreeTurns);
        Assert.Equal(2, tile.Power);
        Assert.Equal(3, tile.TimeUntilDie);

        tile.Power = 8;
        // The copy keeps the current power and countdown and shares the model, but its counter is
        // independent.
        RuntimeTile copy = tile.GetCopy();
        Assert.Equal(8, copy.Power);
        Assert.Equal(3, copy.TimeUntilDie);
        Assert.Same(tile.TileModel, copy.TileModel);

        Assert.False(tile.DecrementDeathCounter());
        Assert.False(tile.DecrementDeathCounter());
        // Only the decrement that reaches zero returns true; a further one returns false.
        Assert.True(tile.DecrementDeathCounter());
        Assert.False(tile.DecrementDeathCounter());
        Assert.Equal(3, copy.TimeUntilDie);

        copy.TileModel = Model<ClassTile>(7, 2);
        // A permanent model never dies, and its counter reads -1.
        Assert.False(copy.DecrementDeathCounter());
        Assert.Equal(-1, copy.TimeUntilDie);
    }

    [Fact]
    public void SaveSystemReadsBackWhatItSaved()
    {
        // Paths are appended to persistentDataPath. A missing file or one that is not valid JSON
        // loads as null instead of throwing.
        SaveSystem.Save(new WonMatch { Won = true }, "/Won.json");
        Assert.True(((WonMatch)SaveSystem.Load<WonMatch>("/Won.json")).Won);

        Assert.Null(SaveSystem.Load<WonMatch>("/Missing.json"));
        File.WriteAllText(Application.persistentDataPath + "/Broken.json", "not json");
        Assert.Null(SaveSystem.Load<WonMatch>("/Broken.json"));
    }
}
