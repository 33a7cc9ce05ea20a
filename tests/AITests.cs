using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The computer opponent: its first turn in the Game scene, then AINormal's choice on states
/// built from the shipped tiles, as GameController and GameControllerP2 hand them over.
/// </summary>
public class AITests : GameTest
{
    readonly PlayerState m_Me = new PlayerState();
    readonly PlayerState m_Them = new PlayerState();
    readonly GameState m_State = new GameState();

    public AITests()
    {
        m_State.PlayerStates.Add(m_Them);
        m_State.PlayerStates.Add(m_Me);
        m_State.CurrentPlayerIndex = 1;
        m_State.CurrentPlayer = m_Me;
        m_State.CurrentOpponent = m_Them;
        m_State.AiBehaviour = AIBehaviours.NormalWithThird;
    }

    static TileModel Model(string name)
    {
        return Load<TileModel>("Models/Tiles/" + name);
    }

    RuntimeTile Cell(string model, int x, int y, PlayerState owner = null, bool onBoard = true, int power = -1)
    {
        var tile = new RuntimeTile(Model("FogOuter")) { BoardPosition = new CubicCoordinates(x, y), TileModel = Model(model), IsOnTheBoard = onBoard };
        if (power >= 0)
            tile.Power = power;
        m_State.BoardState.Board.Add(tile);
        owner?.PlayerBoard.Add(tile);
        return tile;
    }

    // As the callers do: the six pool ids in the state, their models on the buttons.
    AIActionOutput Take(params string[] pool)
    {
        TileModel[] models = pool.Select(Model).ToArray();
        m_State.PoolTileState.PoolTileModelIds = models.Select(m => m.Id).ToList();
        return new AINormal().TakeAnAction(new AIActionInput { CurrentState = m_State, ButtonsTileModels = models });
    }

    static void AssertAction(AIActionTaken type, int x, int y, AIActionOutput output)
    {
        Assert.Equal(type, output.AIActionTakenType);
        Assert.Equal(x + " " + y, output.BoardPosition.ToString());
    }

    [Fact]
    public void TheComputerPlaysATileOnItsFirstTurn()
    {
        Open("Game");
        Run("wait 12");

        GameState state = Find<ServerOffline>().m_GameState;
        PlayerState ai = state.PlayerStates[state.StartingPlayerIndex];
        Assert.Equal("AI", ai.RuntimePlayer.Name);
        RuntimeTile played = Assert.Single(ai.PlayerBoard);
        Assert.False(played.IsEmpty);
        Assert.Contains(played, state.BoardState.Board);
    }

    [Fact]
    public void PlaysOnTheStrongestFreeCellUnlessAnOwnActivationIsWorthMore()
    {
        Cell("FogOuter", 0, 0);                             // free, 1
        Cell("FogInner", 1, 0);                             // free, 5
        Cell("FogCenter", 5, 5, onBoard: false);            // 7, but off the board
        Cell("RedMinion", 3, 3, m_Them, power: 9);          // 9, but taken
        RuntimeTile warrior = Cell("Warrior", 3, 2, m_Me);  // would destroy the 9 and the warrior beside it
        warrior.IsActivated = true;
        Cell("Warrior", 4, 2, m_Them);                      // the opponent's, next to the 9

        // Class tiles in the pool have no enter effect, so the plays differ only by cell.
        AssertAction(AIActionTaken.SelectFirstButton, 1, 0, Take("Bard", "Bard", "Bard", "Bard", "Bard", "Bard"));

        // Unused, the warrior's 9 + (5 + 1) + 0.85 beats every play.
        warrior.IsActivated = false;
        AssertAction(AIActionTaken.ActivateTile, 3, 2, Take("Bard", "Bard", "Bard", "Bard", "Bard", "Bard"));
    }

    [Fact]
    public void TheBehaviourDecidesWhichPoolButtonsAreWeighed()
    {
        // Two of the computer's minions beside the one free cell: the red minion's +2 each is
        // worth more than the green one's +1 each.
        Cell("FogOuter", 1, 1);
        Cell("GreenMinion", 1, 2, m_Me);
        Cell("GreenMinion", 2, 1, m_Me);
        string[] pool = { "GreenMinion", "GreenMinion", "RedMinion", "RedMinion", "RedMinion", "RedMinion" };

        AssertAction(AIActionTaken.SelectThirdButton, 1, 1, Take(pool));

        m_State.AiBehaviour = AIBehaviours.Normal;
        AssertAction(AIActionTaken.SelectFirstButton, 1, 1, Take(pool));

        m_State.AiBehaviour = AIBehaviours.Randomly;
        var taken = new HashSet<AIActionTaken>();
        for (int i = 0; i < 30; i++)
        {
            AIActionOutput output = Take(pool);
            Assert.Equal("1 1", output.BoardPosition.ToString());
            taken.Add(output.AIActionTakenType);
        }
        Assert.Equal(3, taken.Count);
    }

    [Fact]
    public void WithNothingToDoTheTurnIsGivenUp()
    {
        Cell("FogCenter", 2, 2, onBoard: false);
        Cell("Wizard", 1, 1, m_Me).IsActivated = true;
        Cell("Priest", 3, 3, m_Them);
        string[] pool = { "RedMinion", "GreenMinion", "Thief", "Judge", "Necromancer", "Bard" };

        AIActionOutput output = Take(pool);
        Assert.Equal(AIActionTaken.SelectFirstButton, output.AIActionTakenType);
        Assert.Null(output.BoardPosition);

        // A thief with nobody to steal from is still a move, and weighing it does not throw.
        m_Them.PlayerBoard.Clear();
        Cell("Thief", 0, 2, m_Me);
        AssertAction(AIActionTaken.ActivateTile, 0, 2, Take(pool));
    }
}
