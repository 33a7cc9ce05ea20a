/*
 * Checks the game's data layer without a scene: a GameState must rebuild itself from its networked
 * form, and the board server must lay out powered rings and pick, open or buff cells. The pool
 * must shift played slots in a fixed pattern, the generator must keep to the configured kinds, and
 * the localization and shipped JSON files must be complete and loadable. The helpers flatten tiles
 * and states into strings, so one string comparison checks every field they include.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FullSerializer;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    static TileModel Tile(string name)
    {
        return Resources.Load<TileModel>("Models/Tiles/" + name);
    }

    /// <summary>
    /// The constructor needs a model, so each tile starts from FogOuter and the initializer then
    /// sets the real model, position, power and TimeUntilDie, and puts the tile on the board.
    /// </summary>
    static RuntimeTile Placed(TileModel model, int x, int y, int power, int life)
    {
        return new RuntimeTile(Tile("FogOuter"))
        {
            TileModel = model, BoardPosition = new CubicCoordinates(x, y), IsOnTheBoard = true, Power = power, TimeUntilDie = life
        };
    }

    static string Describe(IEnumerable<RuntimeTile> tiles)
    {
        // Tiles are listed in list order, so a round trip that reorders a board fails the
        // comparison.
        return string.Join(";", tiles.Select(t => $"{t.TileModel.Id} {t.Power} {t.X},{t.Y} {t.TimeUntilDie}"));
    }

    static string Describe(GameState s)
    {
        // Only the values written here are compared; any other field of the state could differ
        // unnoticed.
        return string.Join("|", s.PlayerStates.Select(p => $"{p.RuntimePlayer.Name} {p.RuntimePlayer.Score} {Describe(p.PlayerBoard)}"))
            + $"|{Describe(s.BoardState.Board)}|{string.Join(",", s.PoolTileState.PoolTileModelIds)}"
            + $"|{string.Join(",", s.EnabledToPickThisTurn)}|{s.TurnCount} {s.StartingPlayerIndex} {s.CurrentPlayer.RuntimePlayer.Name} {s.CurrentOpponent.RuntimePlayer.Name}";
    }

    static int Distance(RuntimeTile tile)
    {
        // Hex distance from the centre 3,3, whose Z is -6: the three axis offsets are summed and
        // halved, so offsets 2, 2 and 0 give ring 2.
        return (Math.Abs(tile.X - 3) + Math.Abs(tile.Y - 3) + Math.Abs(tile.BoardPosition.Z + 6)) / 2;
    }

    [Fact]
    public void GameStateSurvivesItsNetworkedForm()
    {
        var state = new GameState { TurnCount = 4, CurrentPlayerIndex = 1, StartingPlayerIndex = 1 };
        var you = new PlayerState { RuntimePlayer = { Name = "You", Score = -3 } };
        // Powers and lives differ from tile to tile, negative and zero lives included, so each
        // value must survive the round trip.
        you.PlayerBoard.Add(Placed(Tile("GreenMinion"), 3, 4, 6, -1));
        var ai = new PlayerState { RuntimePlayer = { Name = "AI", Score = 11 } };
        ai.PlayerBoard.Add(Placed(Tile("Abomination"), 2, 3, 9, 2));
        ai.PlayerBoard.Add(Placed(Tile("Thief"), 4, 3, 2, -1));
        state.PlayerStates.AddRange(new[] { you, ai });
        state.CurrentPlayer = ai;
        state.CurrentOpponent = you;
        state.BoardState.Board.Add(Placed(Tile("FogCenter"), 3, 3, 8, 0));
        // The repeated 5 checks that the pool keeps duplicates and their order.
        state.PoolTileState.PoolTileModelIds.AddRange(new[] { 5, 6, 5, 4, 7, 13 });
        state.EnabledToPickThisTurn.Add(new Vector2(3, 3));

        // Only SerializableGameState passes between the two objects, so everything Describe reads,
        // including which player is current and which is the opponent, must survive being written
        // out and read back.
        var copy = new GameState { SerializableGameState = state.SerializableGameState };

        Assert.Equal(Describe(state), Describe(copy));
    }

    [Fact]
    public void CampaignBoardIsARingedHexagonWithFirstPicksOfFive()
    {
        var server = new BoardServerController(Load<BoardModel>("Models/Boards/Campaign"), Load<Leaderboard>("Leaderboards/BiggestEmptyTile"));
        List<RuntimeTile> board = server.BoardState.Board;

        // 37 cells: the centre plus rings of 6, 12 and 18.
        Assert.Equal(37, board.Count);
        // Indexed by ring: 7 at the centre, then 5, 3 and 1 outward, so a ring-2 cell must hold
        // power 3.
        int[] ringPower = { 7, 5, 3, 1 };
        Assert.All(board, tile => Assert.Equal(ringPower[Distance(tile)], tile.Power));

        // The first two picks must be neighbouring power-5 cells and the only cells on the board.
        List<Vector2> picks = server.OnBeginGame();
        RuntimeTile first = server.GetRuntimeTile(new CubicCoordinates((int)picks[0].x, (int)picks[0].y));
        RuntimeTile second = server.GetRuntimeTile(new CubicCoordinates((int)picks[1].x, (int)picks[1].y));
        Assert.Equal(5, first.Power);
        Assert.Equal(5, second.Power);
        Assert.Contains(second, BoardTileManipulation.GetNeightboors(first.BoardPosition, board));
        Assert.Equal(2, board.Count(t => t.IsOnTheBoard));
    }

    [Fact]
    public void RankedBoardFirstPicksTheCentreThenAFive()
    {
        var server = new BoardServerController(Load<BoardModel>("Models/Boards/Ranked"), Load<Leaderboard>("Leaderboards/BiggestEmptyTile"));

        List<Vector2> picks = server.OnBeginGame();

        // The ranked board starts at the centre instead; its second pick still lies in ring 1 with
        // power 5.
        Assert.Equal(new Vector2(3, 3), picks[0]);
        RuntimeTile second = server.GetRuntimeTile(new CubicCoordinates((int)picks[1].x, (int)picks[1].y));
        Assert.Equal(5, second.Power);
        Assert.Equal(1, Distance(second));
    }

    [Fact]
    public void RegularTurnOpensThenBuffsCells()
    {
        BoardModel model = Load<BoardModel>("Models/Boards/Campaign");
        var server = new BoardServerController(model, Load<Leaderboard>("Leaderboards/BiggestEmptyTile"));
        List<RuntimeTile> board = server.BoardState.Board;
        server.OnBeginGame();

        // Turn 2 opens HowManyPicksEachTurn distinct cells on top of the two opened at the start.
        List<Vector2> opened = server.OnBeganTurn(2);
        Assert.Equal(model.HowManyPicksEachTurn, opened.Distinct().Count());
        Assert.Equal(2 + model.HowManyPicksEachTurn, board.Count(t => t.IsOnTheBoard));

        // With every cell on the board nothing can open, so the turn buffs instead, and total
        // power grows by the number of picks times HowMuchPowerWillBuffEachTime.
        board.ForEach(t => t.IsOnTheBoard = true);
        int total = board.Sum(t => t.Power);
        List<Vector2> buffed = server.OnBeganTurn(3);
        Assert.Equal(model.HowManyPicksEachTurn, buffed.Distinct().Count());
        Assert.Equal(total + model.HowManyPicksEachTurn * model.HowMuchPowerWillBuffEachTime, board.Sum(t => t.Power));

        // The last cell off the board, also the last empty one, opens once and is not buffed.
        board.ForEach(t => t.TileModel = Tile("GreenMinion"));
        RuntimeTile last = board[0];
        last.TileModel = Tile("FogOuter");
        last.IsOnTheBoard = false;
        int power = last.Power;
        // Only that cell can open, so the list holds it alone whatever HowManyPicksEachTurn is.
        Assert.Equal(new[] { new Vector2(last.X, last.Y) }, server.OnBeganTurn(4));
        Assert.Equal(power, last.Power);
    }

    [Fact]
    public void PoolStartsWithMinionsAndShiftsThePlayedSlotOut()
    {
        // ToDictionary throws on a repeated Id, so tile ids must also be unique.
        var models = Resources.LoadAll<TileModel>("Models/Tiles").ToDictionary(m => m.Id);
        var pool = new PoolTileServerController();
        List<int> ids = pool.PoolTileState.PoolTileModelIds;
        Assert.Equal(6, ids.Count);
        Assert.All(ids.Take(3), id => Assert.IsType<MinionTile>(models[id]));

        // Resets the pool to ids 10 to 15, plays one slot and returns slots 0 to 4; slot 5 gets a
        // fresh draw that only has to be a known id.
        string Shift(PoolTilePosition played)
        {
            pool.PoolTileState.PoolTileModelIds = new List<int> { 10, 11, 12, 13, 14, 15 };
            pool.UpdatePoolTile((int)played);
            List<int> after = pool.PoolTileState.PoolTileModelIds;
            Assert.Contains(after[5], models.Keys);
            return string.Join(",", after.Take(5));
        }

        // Playing slot 0 or 1 moves slot 3's tile into it and slot 5's into slot 3; playing slot 2
        // moves slot 4's tile in and slot 5's into slot 4.
        Assert.Equal("13,11,12,15,14", Shift(PoolTilePosition.FirstPosition));
        Assert.Equal("10,13,12,15,14", Shift(PoolTilePosition.SecondPosition));
        Assert.Equal("10,11,14,13,15", Shift(PoolTilePosition.ThirdPosition));
    }

    [Fact]
    public void GeneratorNeverYieldsALockedKind()
    {
        // Every class tile is removed from the configured models before the generator is created.
        var configuration = Load<GameConfiguration>("GameConfiguration");
        configuration.TileModels = configuration.m_Tiles.FindAll(t => !(t is ClassTile));
        var generator = new TileGenerator();

        // Across 200 draws, abominations and minions must both appear and class tiles never.
        List<TileModel> drawn = Enumerable.Range(0, 200).Select(_ => generator.GetRandomTile()).ToList();

        Assert.DoesNotContain(drawn, t => t is ClassTile);
        Assert.Contains(drawn, t => t is AbominationTile);
        Assert.Contains(drawn, t => t is MinionTile);
    }

    [Fact]
    public void BothLanguagesHaveEveryText()
    {
        foreach (string lang in new[] { "en", "pt" })
        {
            var texts = new Dictionary<string, string>();
            // Each language file is JSON parsed by FullSerializer into a key-to-text dictionary; a
            // failed deserialization fails the test.
            fsData data = fsJsonParser.Parse(Load<TextAsset>("Localization/localizedTexts_" + lang).text);
            Assert.True(SaveSystem.fs.TryDeserialize(data, ref texts).Succeeded);

            // The check runs both ways: no key outside LocalizationIds, and no LocalizationIds
            // name without a key.
            Assert.All(texts.Keys, key => Assert.True(Enum.IsDefined(typeof(LocalizationIds), key), lang + ": " + key));
            foreach (string id in Enum.GetNames(typeof(LocalizationIds)))
            {
                Assert.True(texts.ContainsKey(id), lang + " lacks " + id);
                // "None" is the one id that must map to an empty string.
                Assert.True(id == "None" ? texts[id] == "" : texts[id].Length > 0, lang + ": " + id);
            }
        }
    }

    [Fact]
    public void EveryShippedAssetLoads()
    {
        // Each .json under Resources beside the test binaries must load by its relative path,
        // without extension and with forward slashes: Models\Tiles\Thief.json loads as
        // Models/Tiles/Thief.
        string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        string[] files = Directory.GetFiles(root, "*.json", SearchOption.AllDirectories);
        Assert.NotEmpty(files);

        foreach (string file in files)
        {
            string path = Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/');
            Assert.True(Load<UnityEngine.Object>(path) != null, path);
        }
    }
}
