using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game scene's match: start, playing tiles, class tiles, turns, the computer's turns and two
/// players on one device, with the rules they rest on (win check, expiry, activation).
/// </summary>
public class MatchTests : GameTest
{
    const string Blue = "#408CF2", Orange = "#F28C33", Red = "#FF0000";

    static GameState State => Find<ServerOffline>().m_GameState;
    static PlayerState Me => State.PlayerStates.Find(p => p.RuntimePlayer.Name == "Player");
    static PlayerState Ai => State.PlayerStates.Find(p => p.RuntimePlayer.Name == "AI");
    static RuntimeTile Cell(int x, int y) => State.BoardState.Board.Find(t => t.X == x && t.Y == y);
    static TileView View(int x, int y) => Find<BoardClientController>().TileViews.Find(v => v.name == $"TileView_{x}_{y}");

    /// <summary>
    /// Waits for the named player's next turn, then for its pool to settle.
    /// </summary>
    static void WaitForTurnOf(string name, float settle = 2)
    {
        int turn = State.TurnCount;
        for (int i = 0; i < 120 && (State.TurnCount == turn || State.CurrentPlayer?.RuntimePlayer.Name != name); i++)
            Run("wait 0.5");
        Assert.Equal(name, State.CurrentPlayer?.RuntimePlayer.Name);
        Run("wait " + settle);
    }

    /// <summary>
    /// Puts a tile on a cell of the board, owned by a player or by nobody, on the server and on
    /// screen.
    /// </summary>
    static RuntimeTile Place(int x, int y, string model, PlayerState owner, int power = -1)
    {
        RuntimeTile tile = Cell(x, y);
        tile.TileModel = Load<TileModel>("Models/Tiles/" + model);
        if (power >= 0)
            tile.Power = power;
        tile.IsOnTheBoard = true;
        owner?.PlayerBoard.Add(tile);
        TileView view = View(x, y);
        view.RuntimeTile = tile.GetCopy();
        view.transform.localPosition = view.BoardPosition.Position;
        return tile;
    }

    static TileModel Model(int id) => Resources.LoadAll<TileModel>("Models/Tiles").First(m => m.Id == id);

    static string[] Lines(string screen, string start) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(start)).ToArray();

    /// <summary>
    /// The player's view of each match end: won or not.
    /// </summary>
    static List<bool> Finishes()
    {
        var results = new List<bool>();
        Host.Build(() => SceneKit.Listen(new GameObject("FinishListener"), Load<GameStateBoolEvent>("Events/OnFinishGame"), (s, won) => results.Add(won)));
        return results;
    }

    [Fact]
    public void TheMatchStartsWithBothPlayersAFogBoardTwoCellsAndAFullPool()
    {
        Open("Game");
        string screen = Run("wait 4", "show");

        Assert.Equal(new[] { "Player", "AI" }, State.PlayerStates.Select(p => p.RuntimePlayer.Name));
        Assert.Equal("AI", State.CurrentPlayer.RuntimePlayer.Name);
        // A hexagon of three rings around 3 3, the fog's power rising to the centre.
        string[] fog = { "FogCenter", "FogInner", "FogMiddle", "FogOuter" };
        Assert.Equal(37, State.BoardState.Board.Count);
        Assert.All(State.BoardState.Board, t => Assert.Equal(fog[(Mathf.Abs(t.X - 3) + Mathf.Abs(t.Y - 3) + Mathf.Abs(t.X + t.Y - 6)) / 2], t.TileModel.name));
        Assert.Equal(37, Find<BoardClientController>().TileViews.Count);

        // Two neighbouring cells of power 5 open, and only they are on screen.
        RuntimeTile[] open = State.BoardState.Board.Where(t => t.IsOnTheBoard).ToArray();
        Assert.Equal(2, open.Length);
        Assert.Contains(open[1], BoardTileManipulation.GetNeightboors(open[0].BoardPosition, State.BoardState.Board));
        Assert.Equal(open.Select(t => $"TileView_{t.X}_{t.Y}: FogInner power 5 colour #FFFFFF"), Lines(screen, "TileView_"));

        // Six pool slots showing the server's tiles, the first three minions.
        List<int> pool = State.PoolTileState.PoolTileModelIds;
        Assert.Equal(6, pool.Count);
        Assert.Equal(pool.Select((id, i) => $"PoolButton{i}: {Model(id).name}"), Lines(screen, "PoolButton"));
        Assert.All(pool.Take(3), id => Assert.IsType<MinionTile>(Model(id)));
        Assert.Contains("ScoreBar: 20 of 40", screen);

        // A queued slot is faded, and stays so when a shift gives it another tile.
        var queued = GameObject.Find("PoolButton3").GetComponent<PoolTileButton>();
        queued.TileModel = Model(pool[5]);
        Assert.Equal(0.6f, ((SpriteRenderer)queued.Get("m_Background")).color.a, 3);
    }

    [Fact]
    public void PlayingATileScoresTheCellBuffsAlliedMinionsShiftsThePoolAndEndsTheTurn()
    {
        Open("Game");
        WaitForTurnOf("Player");
        // An open cell of power 3 between an allied and an enemy minion; slot 0 holds a green
        // minion, on the server and on its button.
        Place(5, 0, "FogMiddle", null);
        Place(5, 1, "GreenMinion", Me);
        Place(4, 1, "RedMinion", Ai, 4);
        State.PoolTileState.PoolTileModelIds[0] = Load<TileModel>("Models/Tiles/GreenMinion").Id;
        GameObject.Find("PoolButton0").GetComponent<PoolTileButton>().TileModel = Load<TileModel>("Models/Tiles/GreenMinion");
        var pool = new List<int>(State.PoolTileState.PoolTileModelIds);

        string screen = Run("click PoolButton0", "click TileView_5_0", "wait 1", "show");

        Assert.Equal(3, Me.RuntimePlayer.Score);
        Assert.Contains(Cell(5, 0), Me.PlayerBoard);
        Assert.Contains($"TileView_5_0: GreenMinion power 2 colour {Blue}", screen);
        Assert.Contains($"TileView_5_1: GreenMinion power 3 colour", screen);
        Assert.Contains($"TileView_4_1: RedMinion power 4 colour", screen);
        Assert.Equal(new[] { 3, 4 }, new[] { Cell(5, 1).Power, Cell(4, 1).Power });
        List<int> shifted = State.PoolTileState.PoolTileModelIds;
        Assert.Equal(new[] { pool[3], pool[1], pool[2], pool[5], pool[4] }, shifted.Take(5));

        // A second play is refused. The end-turn button ends the turn at once and the board
        // scores; the stop the play scheduled ends nothing more. Then the computer's turn begins,
        // and the pool shows the shift with the new tile on top.
        Place(6, 0, "FogOuter", null);
        Run("click PoolButton1", "click TileView_6_0", "click EndTurnButton");
        Assert.True(Cell(6, 0).IsEmpty);
        Assert.Equal(3 + 2 + 3, Me.RuntimePlayer.Score);
        Run("wait 1.1");
        Assert.Equal(3 + 2 + 3, Me.RuntimePlayer.Score);
        Run("wait 3");
        Assert.Equal("AI", State.CurrentPlayer.RuntimePlayer.Name);
        Assert.Equal(shifted.Select((id, i) => $"PoolButton{i}: {Model(id).name}"), Lines(Run("show"), "PoolButton"));
    }

    // The hero at 5 0 is the player's, beside an allied minion (5 1) and an enemy minion (4 0);
    // the enemy's biggest tile (3 0) shares the hero's row but is not beside it.
    [Theory]
    [InlineData("Bard", "mine 4 | theirs 4 | theirs 9")]
    [InlineData("Necromancer", "mine 2 | theirs 2 | theirs 7")]
    [InlineData("Warrior", "mine 2 | empty | theirs 9")]
    [InlineData("Wizard", "mine 2 | theirs 4 | empty")]
    [InlineData("Thief", "mine 2 | mine 4 | theirs 9")]
    [InlineData("Priest", "mine 2 | theirs 4 | theirs 0")]
    [InlineData("Judge", "mine 3 | theirs 3 | theirs 9")]
    public void AClassTileShowsItsTargetsOnTheFirstClickAndResolvesOnTheSecond(string hero, string after)
    {
        Open("Game");
        WaitForTurnOf("Player");
        RuntimeTile heroTile = Place(5, 0, hero, Me);
        RuntimeTile[] cells = { Place(5, 1, "GreenMinion", Me), Place(4, 0, "RedMinion", Ai, 4), Place(3, 0, "GreenMinion", Ai, 9) };
        string Describe(RuntimeTile t) => t.IsEmpty ? "empty" : (Me.PlayerBoard.Contains(t) ? "mine " : Ai.PlayerBoard.Contains(t) ? "theirs " : "nobody's ") + t.Power;
        string Board() => string.Join(" | ", cells.Select(Describe));

        string[] targets = Lines(Run("click TileView_5_0", "show"), "TileView_").Where(l => l.EndsWith(Red)).Select(l => l.Split(':')[0]).ToArray();
        Assert.Equal("mine 2 | theirs 4 | theirs 9", Board());
        Assert.False(heroTile.IsActivated || State.PlayerHasTakenAnAction);

        string[] before = cells.Select(Describe).ToArray();
        Run("click TileView_5_0", "wait 1");
        Assert.Equal(after, Board());
        Assert.True(heroTile.IsActivated);
        // The cells shown as targets are the cells the effect changed, and their views follow.
        Assert.Equal(cells.Where((t, i) => Describe(t) != before[i]).Select(t => $"TileView_{t.X}_{t.Y}").OrderBy(n => n), targets.OrderBy(n => n));
        Assert.All(cells, t => Assert.Equal(t.TileModel.name + t.Power, View(t.X, t.Y).RuntimeTile.TileModel.name + View(t.X, t.Y).PowerText));
        Assert.DoesNotContain(Red, Run("show"));
    }

    [Fact]
    public void OnlyTheCurrentPlayersOwnUnusedTileCanBeActivated()
    {
        Open("Game");
        WaitForTurnOf("Player");
        Place(5, 0, "Warrior", Me).IsActivated = true;
        Place(4, 0, "RedMinion", Ai, 4);
        Place(4, 1, "Warrior", Ai);
        Place(5, 1, "GreenMinion", Me);

        // A used tile of one's own and an unused one of the enemy's (both controllers ask for each
        // click): neither shows targets nor acts, and the turn goes on.
        string shown = Run("click TileView_5_0", "show") + Run("click TileView_5_0", "click TileView_4_1", "show");
        Run("click TileView_4_1", "wait 3");
        Assert.DoesNotContain(Red, shown);
        Assert.Equal("RedMinion GreenMinion", Cell(4, 0).TileModel.name + " " + Cell(5, 1).TileModel.name);
        Assert.Equal("Player", State.CurrentPlayer.RuntimePlayer.Name);
        Assert.False(State.PlayerHasTakenAnAction);
    }

    [Fact]
    public void EndingATurnScoresTheBoardSwapsPlayersAndOpensOrGrowsCells()
    {
        Open("Game");
        WaitForTurnOf("Player");
        Place(5, 0, "GreenMinion", Me, 6);
        int turn = State.TurnCount, open = State.BoardState.Board.Count(t => t.IsOnTheBoard);

        Run("click EndTurnButton");
        Assert.Equal(6, Me.RuntimePlayer.Score);
        Run("wait 1.6");
        Assert.Equal(("AI", turn + 1), (State.CurrentPlayer.RuntimePlayer.Name, State.TurnCount));
        Assert.Equal(open + 2, State.BoardState.Board.Count(t => t.IsOnTheBoard));
        // The button never ends the computer's turn.
        string screen = Run("click EndTurnButton", "wait 1.6", "show");
        Assert.Equal("AI", State.CurrentPlayer.RuntimePlayer.Name);
        Assert.All(State.EnabledToPickThisTurn, p => Assert.Contains($"TileView_{p.x}_{p.y}: ", screen));

        // With no cell left to open, the next turn grows two empty cells by one instead.
        State.BoardState.Board.ForEach(t => t.IsOnTheBoard = true);
        Dictionary<RuntimeTile, int> powers = State.BoardState.Board.ToDictionary(t => t, t => t.Power);
        WaitForTurnOf("Player");
        RuntimeTile[] picked = State.EnabledToPickThisTurn.Select(p => Cell((int)p.x, (int)p.y)).ToArray();
        Assert.Equal(2, picked.Length);
        Assert.All(picked, t => Assert.Equal(powers[t] + 1, t.Power));
        Assert.All(picked, t => Assert.True(t.IsEmpty));
    }

    [Fact]
    public void AnAbominationScoresForThreeTurnEndsAndLeavesTheBoardOnlyAfterTheLast()
    {
        Load<GameConfiguration>("GameConfiguration").TotalDifferenceToWin.Value = 1000;
        Open("Game");
        WaitForTurnOf("Player");
        RuntimeTile abomination = Place(5, 0, "Abomination", Me, 5);
        for (int end = 1; end <= 3; end++)
        {
            int score = Me.RuntimePlayer.Score;
            Run("click EndTurnButton");
            // Scored while still on the player's board, emptied at once on the last end.
            Assert.Contains(abomination, Me.PlayerBoard);
            Assert.Equal(score + abomination.Power, Me.RuntimePlayer.Score);
            Assert.Equal(end < 3 ? "Abomination" : "FogOuter", abomination.TileModel.name);
            Run("wait 1.6");
            Assert.Equal(end < 3, Me.PlayerBoard.Contains(abomination));
            if (end < 3)
                WaitForTurnOf("Player");
        }
        Assert.Contains("TileView_5_0: FogOuter power 1 colour #FFFFFF", Run("wait 0.2", "show"));
    }

    [Fact]
    public void TheRankedTurnClockCountsDownStopsWhilePausedAndEndsTheTurnOnTimeout()
    {
        Load<GameConfiguration>("GameConfiguration").SetupRankedGame();
        Open("Game");
        var seconds = new List<int>();
        GameObject.Find("Player").GetComponent<GameController>().OnCountDownEvent += (state, second) => seconds.Add(second);

        // Ending a turn early also stops its clock. A later turn's count starts once the pool
        // has shifted, two seconds in.
        WaitForTurnOf("Player");
        Run("click EndTurnButton");
        WaitForTurnOf("Player", 0);
        seconds.Clear();
        Run("wait 5.2");
        Assert.Equal(new[] { 0, 1, 2, 3 }, seconds);

        Run("click PauseButton", "wait 20");
        Assert.Equal(4, seconds.Count);
        Assert.Equal("Player", State.CurrentPlayer.RuntimePlayer.Name);

        // Past 15 seconds of play the turn times out and passes to the computer.
        Run("click ResumeButton", "wait 15");
        Assert.Equal(Enumerable.Range(0, 17), seconds);
        Assert.Equal("AI", State.CurrentPlayer.RuntimePlayer.Name);
    }

    [Fact]
    public void TheComputerActsOnEachOfItsTurnsAndRejoinsFourSecondsAfterAMatch()
    {
        Open("Game");
        var actions = new List<bool>();
        Host.Build(() => SceneKit.Listen(new GameObject("ActionListener"), Load<GameEventBool>("Events/OnActionTaken"), actions.Add));
        List<bool> finishes = Finishes();
        WaitForTurnOf("Player");
        Assert.Equal(new[] { false }, actions);
        Run("click EndTurnButton");
        WaitForTurnOf("Player");
        Assert.Equal(new[] { false, false }, actions);

        Me.RuntimePlayer.Score = Ai.RuntimePlayer.Score + 20;
        Run("click EndTurnButton", "wait 5");
        Assert.Single(finishes);
        Run("wait 3.9");
        Assert.Empty(State.PlayerStates);
        Run("wait 0.2");
        Assert.Equal("AI", Assert.Single(State.PlayerStates).RuntimePlayer.Name);

        // Once the player joins too, the next match begins; whoever starts, the computer acts on
        // its first turn.
        Run("click PlayAgainButton", "wait 4.1");
        Assert.Equal((2, 1), (State.PlayerStates.Count, State.TurnCount));
        Run("click EndTurnButton", "wait 6");
        Assert.Equal(3, actions.Count);
    }

    [Fact]
    public void ReachingTheTargetGapEndsTheMatchWithoutAnotherTurn()
    {
        Open("Game");
        List<bool> finishes = Finishes();
        // A listener destroyed before its registration delay ends never hears the finish.
        var late = new List<bool>();
        GameObject gone = null;
        Host.Build(() => SceneKit.Listen(gone = new GameObject("GoneListener"), Load<GameStateBoolEvent>("Events/OnFinishGame"), (s, won) => late.Add(won)));
        UnityEngine.Object.Destroy(gone);
        WaitForTurnOf("Player");
        Place(5, 0, "GreenMinion", Me, 6);
        Me.RuntimePlayer.Score = Ai.RuntimePlayer.Score + 14;
        int turn = State.TurnCount;

        Run("click EndTurnButton", "wait 4.9");
        Assert.Equal(("Player", turn), (State.CurrentPlayer.RuntimePlayer.Name, State.TurnCount));
        Assert.Empty(finishes);
        Run("wait 0.2");
        Assert.Equal(new[] { true }, finishes);
        Assert.Empty(late);
    }

    [Fact]
    public void ATieOnADeadlockedBoardIsALossForThePlayerWhoseTurnBegins()
    {
        // Ranked, so the turn clock runs; it stops with the deadlocked turn.
        Load<GameConfiguration>("GameConfiguration").SetupRankedGame();
        Open("Game");
        List<bool> finishes = Finishes();
        WaitForTurnOf("Player");
        State.BoardState.Board.FindAll(t => t.IsEmpty).ForEach(t => Place(t.X, t.Y, "RedMinion", null));
        Me.RuntimePlayer.Score = Ai.RuntimePlayer.Score;

        // The player's board is empty, so the scores stay level; the computer's turn finds no cell.
        Run("click EndTurnButton", "wait 1.6");
        Assert.True(State.BoardDeadLock);
        Assert.Equal("AI", State.CurrentPlayer.RuntimePlayer.Name);
        Run("wait 5");
        Assert.Equal(new[] { true }, finishes);
        Run("wait 3");
    }

    [Fact]
    public void TwoPlayersOnOneDevicePlayByClicksInTheirOwnColoursAndTexts()
    {
        Load<GameConfiguration>("GameConfiguration").SetupLocal2Players();
        Open("Game");
        string PlayOnAnOpenCell()
        {
            RuntimeTile cell = State.BoardState.Board.First(t => t.IsOnTheBoard && t.IsEmpty);
            string line = Lines(Run("click PoolButton0", $"click TileView_{cell.X}_{cell.Y}", "wait 1", "show"), $"TileView_{cell.X}_{cell.Y}:")[0];
            Assert.Contains(cell, State.CurrentPlayer.PlayerBoard);
            return line.Substring(line.IndexOf("colour"));
        }

        // The second player (the computer's seat, left to the clicks) begins.
        WaitForTurnOf("AI");
        Assert.Contains("DialogTurn: Orange player's turn!", Run("show"));
        Assert.Equal("colour " + Orange, PlayOnAnOpenCell());
        Assert.Single(Ai.PlayerBoard);

        WaitForTurnOf("Player");
        Assert.Contains("DialogTurn: Blue player's turn!", Run("show"));
        Assert.Equal("colour " + Blue, PlayOnAnOpenCell());
        Assert.Single(Me.PlayerBoard);

        // The end-turn button ends the orange player's turn too.
        WaitForTurnOf("AI");
        Run("click EndTurnButton", "wait 1.6");
        Assert.Equal("Player", State.CurrentPlayer.RuntimePlayer.Name);
    }
}
