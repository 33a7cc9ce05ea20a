/*
 * Drives the Game scene frame by frame through Host and scripted Run steps (wait, click, hover,
 * show), then checks the screen's text dump, the log, the save folder and the server's GameState.
 * Scores are often set directly during a match, so the next win check settles the result at a
 * known time. OpenWith hands a saved GameState to the server while the scene is built.
 * ResumeAfterAWin wins one match first, so that Play Again resumes from that saved state.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Game scene's match end, descriptions and dialogs, sounds, analytics, second score bars and
/// the abomination pulse. Against the computer the match starts on the first frame, the
/// computer's first turn ends at 7.5 s and a win found then finishes the match at 12.5 s.
/// </summary>
public class EndAndDialogTests : GameTest
{
    /// <summary>
    /// Looked up on every use, so after a scene reload it returns the new server.
    /// </summary>
    static ServerOffline Server => Find<ServerOffline>();

    static RuntimePlayer Named(string name)
    {
        // First throws when no player has that name.
        return Server.m_GameState.PlayerStates.First(p => p.RuntimePlayer.Name == name).RuntimePlayer;
    }

    /// <summary>
    /// True only once a first win has been written to the save folder.
    /// </summary>
    bool WinSaved => File.Exists(Path.Combine(SaveFolder, "PlayerWonAMatch.json"));

    // The scene's server gets the saved state before the players register, as if set in the scene.
    static void OpenWith(GameState loaded)
    {
        Host.RegisterScene("Game", () => { GameScene.Build(); Server.Set("m_LoadedState", loaded); });
        Host.LoadScene("Game");
        // One frame lets the scene's start code read the injected m_LoadedState.
        Host.RunFrame();
    }

    // A saved match on turn 3, the player's turn next: the player's abomination (one turn left)
    // at 3 3, the computer's warrior at 2 3, a free cell at 4 3.
    static GameState Saved(params int[] pool)
    {
        var player = new PlayerState();
        var ai = new PlayerState();
        player.RuntimePlayer.Name = "Player";
        player.RuntimePlayer.Score = 12;
        ai.RuntimePlayer.Name = "AI";
        ai.RuntimePlayer.Score = 9;
        player.PlayerBoard.Add(Tile("Abomination", 3, 3));
        player.PlayerBoard[0].TimeUntilDie = 1;
        ai.PlayerBoard.Add(Tile("Warrior", 2, 3));
        var state = new GameState { CurrentPlayer = player, CurrentOpponent = ai, TurnCount = 3 };
        state.PlayerStates.AddRange(new[] { player, ai });
        state.BoardState.Board.Add(Tile("FogInner", 4, 3));
        // Callers pass six pool ids; AnInvalidLoadedStateIsIgnoredEvenAfterAWin passes five, and
        // that state is rejected.
        state.PoolTileState.PoolTileModelIds = pool.ToList();
        return state;
    }

    static RuntimeTile Tile(string model, int x, int y)
    {
        // The constructor needs a model, so the tile starts as FogOuter and the initializer sets
        // the real model and its position.
        return new RuntimeTile(Load<TileModel>("Models/Tiles/FogOuter")) { BoardPosition = new CubicCoordinates(x, y), TileModel = Load<TileModel>("Models/Tiles/" + model) };
    }

    // The saved state is used only once the player has won: win the first match, then play again.
    static void ResumeAfterAWin(GameState loaded)
    {
        OpenWith(loaded);
        // No win is saved yet, so the first match ignores the given state.
        Assert.NotSame(loaded, Server.m_GameState);
        Named("Player").Score = 40;
        // Score 40 forces a win, and 17 s runs past the 12.5 s finish before Play Again.
        Run("wait 17", "click PlayAgainButton");
        Assert.Same(loaded, Server.m_GameState);
    }

    [Fact]
    public void ReachingTheGapEndsTheMatchWithTheEndScreenAndSavesTheFirstWin()
    {
        Open("Game");
        // By 9.5 s the computer's first turn has ended, so the raised score is checked at the end
        // of the player's turn.
        Run("wait 9.5");
        Named("Player").Score = 40;
        // The win check at the end of the player's turn; the finish 5 s later.
        string screen = Run("click EndTurnButton", "wait 4.5", "show");
        Assert.DoesNotContain("EndTitleText", screen);
        Assert.False(WinSaved);

        screen = Run("wait 1", "show");
        Assert.Contains("EndTitleText: You won!", screen);
        Assert.Contains("YourPointsText: Your score: 40", screen);
        Assert.Contains("EnemyPointsText: Enemy's score: 7", screen);
        // Total points are the gap between the scores: 40 - 7 = 33.
        Assert.Contains("TotalPointsText: Total points: 33", screen);
        Assert.True(WinSaved);
        Assert.Contains("End Game {P1Won Campaign: True, StartingPlayer: True, TotalPoints: 33, IsDeadLock: False, TurnCount: 2", Log);
    }

    [Fact]
    public void ALossShowsTheLowerScoreAsYoursAndSavesNothing()
    {
        Open("Game");
        Named("AI").Score = 40;
        // 13 s runs past the finish; the enemy's 47 is the 40 set here plus the 7 its first turn
        // scores, and the total is 47 - 0.
        string screen = Run("wait 13", "show");
        Assert.Contains("EndTitleText: You lost!", screen);
        Assert.Contains("YourPointsText: Your score: 0", screen);
        Assert.Contains("EnemyPointsText: Enemy's score: 47", screen);
        Assert.Contains("TotalPointsText: Total points: 47", screen);
        Assert.False(WinSaved);
    }

    [Fact]
    public void ADeadlockedBoardEndsTheMatch()
    {
        Open("Game");
        Named("AI").Score = 5;
        TileModel minion = Load<TileModel>("Models/Tiles/GreenMinion");
        // Every cell holds a minion and is on the board, so no turn can open or play a cell.
        foreach (RuntimeTile tile in Server.m_GameState.BoardState.Board)
        {
            tile.TileModel = minion;
            tile.IsOnTheBoard = true;
        }
        // The computer has nowhere to play; the player's turn finds no cell to open.
        string screen = Run("wait 15", "show");
        Assert.Contains("EndTitleText: You lost!", screen);
        Assert.Contains("YourPointsText: Your score: 0", screen);
        Assert.Contains("EnemyPointsText: Enemy's score: 5", screen);
        Assert.Contains("IsDeadLock: True", Log);
    }

    [Fact]
    public void TwoPlayersOnOneDeviceSeeTheirColoursInTheDialogsAndTheEndScreen()
    {
        Load<GameConfiguration>("GameConfiguration").SetupLocal2Players();
        Open("Game");
        Named("Player").Score = 40;
        Assert.Contains("DialogTurn: Orange player's turn!", Run("wait 5.2", "show"));

        // No first call to arm: the description shows at once.
        Assert.Contains("TitleText: Green Minion", Run("click PoolButton0", "wait 0.3", "show"));
        // Playing on 4,3 ends the orange turn; 5 s later blue wins with the 40 set above.
        Assert.Contains("DialogScore: End of the turn!", Run("click TileView_4_3", "wait 3", "show"));

        string screen = Run("wait 5", "show");
        Assert.Contains("EndTitleText: Blue player won!", screen);
        Assert.Contains("YourPointsText: Blue player's score: 40", screen);
        Assert.Contains("EnemyPointsText: Orange player's score: 7", screen);
    }

    [Fact]
    public void TheSceneReloadsWhenTheMatchCountReachesTheLimit()
    {
        Open("Game");
        ServerOffline first = Server;
        for (int match = 1; match <= 3; match++)
        {
            // Each pass wins one match with a score of 40; only the first two show the win screen
            // and start another match.
            Named("Player").Score = 40;
            // Whoever starts, the first turn ends in the player's lead.
            string screen = Run("wait 5", "click EndTurnButton", "wait 12", "show");
            Assert.Equal(match < 3, screen.Contains("EndTitleText: You won!"));
            if (match < 3)
                Run("click PlayAgainButton");
        }
        // Unity's == reports the destroyed server as null; its replacement starts its match count
        // at 1 in the same scene.
        Assert.True(first == null);
        Assert.Equal(1, Server.Get("m_MatchCount"));
        Assert.Equal("Game", Host.ActiveScene);
    }

    [Fact]
    public void AGivenLoadedStateResumesOnceThePlayerHasWon()
    {
        ResumeAfterAWin(Saved(11, 6, 5, 9, 12, 13));
        Assert.Contains("PoolButton0: Thief", Run("show"));

        string screen = Run("wait 5", "show");
        Assert.Equal(4, Server.m_GameState.TurnCount);
        // Once the turn passes, the saved tiles show in their owners' colours and the saved score
        // of 12 is kept.
        Assert.Contains("TileView_3_3: Abomination power 0 colour #408CF2", screen);
        Assert.Contains("TileView_2_3: Warrior power 1 colour #F28C33", screen);
        Assert.Contains("TileView_4_3: FogInner power 5", screen);
        Assert.Equal(12, Named("Player").Score);
    }

    [Fact]
    public void AnInvalidLoadedStateIsIgnoredEvenAfterAWin()
    {
        Load<GameConfiguration>("GameConfiguration").PlayerWonAMatch = true;
        // A win is marked, so only the five-id pool makes this state invalid, and the server
        // starts a fresh two-player match.
        GameState loaded = Saved(11, 6, 5, 9, 12);
        OpenWith(loaded);
        Assert.NotSame(loaded, Server.m_GameState);
        Assert.Equal(2, Server.m_GameState.PlayerStates.Count);
    }

    [Fact]
    public void TheComputerStartsUntilTheFirstWinThenTheStartIsRandom()
    {
        var config = Load<GameConfiguration>("GameConfiguration");
        Assert.False(config.PlayerWonAMatch);
        config.PlayerWonAMatch = false;
        Assert.False(WinSaved);

        foreach (bool won in new[] { false, true })
        {
            if (won)
                config.PlayerWonAMatch = true;
            var starters = new System.Collections.Generic.HashSet<string>();
            for (int seed = 1; seed <= 6; seed++)
            {
                // Seeding Unity's Random makes each open's choice of starter repeatable; six seeds
                // must give one starter before a win and both after.
                Random.InitState(seed);
                Open("Game");
                starters.Add(Server.m_GameState.CurrentPlayer.RuntimePlayer.Name);
            }
            Assert.Equal(won ? 2 : 1, starters.Count);
            Assert.Contains("AI", starters);
        }

        // Saving false never clears a saved win.
        config.PlayerWonAMatch = false;
        // The setter keeps a saved win: assigning false reads back true.
        Assert.True(config.PlayerWonAMatch);
    }

    [Fact]
    public void PoolDescriptionsShowFromTheSecondCallWithKeywordsMarked()
    {
        Open("Game");
        // The first pool click, in the player's turn at 11 s, only arms the description window;
        // the next click, on another slot, shows it.
        Assert.DoesNotContain("TitleText", Run("wait 11", "click PoolButton0", "wait 0.3", "show"));

        string screen = Run("click PoolButton1", "wait 0.3", "show");
        Assert.Contains("TitleText: Green Minion", screen);
        Assert.Contains("DescriptionText: On play: +1 power to each <#408CF2>ally</color> minion around.", screen);
        Assert.Contains("FlavorText: Small, but never alone.", screen);
    }

    [Fact]
    public void BoardDescriptionsSkipEmptyCellsAndColourOrSlantTheKeywords()
    {
        Open("Game");
        Run("wait 7");
        // The empty cell 4,3 is skipped and the first hover on 3,4 only arms the window; a second
        // hover shows it.
        Assert.DoesNotContain("TitleText", Run("hover TileView_4_3", "hover TileView_3_4", "show"));
        Assert.Contains("TitleText: Green Minion", Run("hover TileView_3_4", "show"));

        // The fade clip's end event, which the stand-in animator does not send.
        var window = Find<DialogDescription>();
        window.ResetTextAnimation();
        window.WriteTextWithFade(Load<TileModel>("Models/Tiles/Warrior"));
        Assert.Contains("DescriptionText: <#B266FF>Activate</color>: <i>destroy</i> every <#E64C40>enemy</color> tile around. Only once.", Run("show"));
    }

    [Fact]
    public void TheTurnScoreAndTipDialogsFollowTheComputersTurnAndThePlayers()
    {
        Open("Game");
        // Fixed timeline: scoring tip at 1 s, enemy's turn at 5.2, its play at 5.7, its end at
        // 7.7, a tip at 8.3, new pool tiles at 9.8, the player's prompts at 10.8.
        Assert.Contains("DialogScore: A tile scores the power of the cell it takes", Run("wait 1", "show"));
        Assert.Contains("DialogTurn: Enemy's turn!", Run("wait 4.2", "show"));
        Assert.Contains("DialogScore: The enemy played", Run("wait 0.5", "show"));
        Assert.Contains("DialogScore: End of the enemy's turn", Run("wait 2", "show"));
        Assert.Contains("DialogTips: Tip: click a class tile once", Run("wait 0.6", "show"));
        Assert.Contains("DialogTurn: New tiles in the pool", Run("wait 1.5", "show"));
        string screen = Run("wait 1", "show");
        Assert.Contains("DialogTurn: Pick a tile from the pool", screen);
        Assert.Contains("DialogScore: A tile scores the power of the cell it takes", screen);
        Assert.Contains("DialogScore: Tile played!", Run("click PoolButton0", "click TileView_4_3", "show"));
    }

    [Fact]
    public void AfterAWinThePlayersFirstTurnBouncesUntilATileIsPickedAndTurnsEndPlainly()
    {
        Load<GameConfiguration>("GameConfiguration").PlayerWonAMatch = true;
        // With a saved win, seed 2 makes the player start.
        Random.InitState(2);
        Open("Game");
        Assert.Equal("Player", Server.m_GameState.CurrentPlayer.RuntimePlayer.Name);
        Transform dialog = GameObject.Find("DialogTurn").transform;
        Assert.Contains("DialogTurn: Your turn!", Run("wait 5.2", "show"));
        // A scale above 1 shows the dialog bouncing; picking a tile sets it back to exactly 1.
        Assert.True(dialog.localScale.x > 1.01f);

        Assert.Contains("DialogTurn: Pick a tile from the pool", Run("click PoolButton0", "show"));
        Assert.Equal(1f, dialog.localScale.x);
        Assert.Contains("DialogScore: End of the turn!", Run("click EndTurnButton", "show"));
    }

    [Fact]
    public void SoundsPlayOnPooledSourcesThatReturnAfterTheClipAndSoundOffPlaysNothing()
    {
        Open("Game");
        var sound = Find<AudioGameSound>();
        AudioSource[] sources = sound.GetComponents<AudioSource>();
        // Counts the free sources in the sound's private pool, which holds four when idle.
        int Free() => ((ICollection)sound.Get("m_AudioSources")).Count;

        Run("wait 11", "click PoolButton0");
        Assert.Equal("Click", Assert.Single(sources, s => s.isPlaying).clip.name);
        Assert.EndsWith("Sound played: Click (AudioGameSound)" + System.Environment.NewLine, Log);
        // The click takes one source and it returns 0.2 s later, once the clip has ended.
        Assert.Equal(3, Free());
        Run("wait 0.2");
        Assert.Equal(4, Free());

        // Four at once at most; more are dropped.
        for (int i = 0; i < 6; i++)
            sound.PlayClick();
        // Six requests start only four clips and empty the pool; the other two are dropped.
        Assert.Equal(4, sources.Count(s => s.isPlaying));
        Assert.Equal(0, Free());
        Run("wait 0.2");

        // The sound button turns sound off, so later clicks play and log nothing and all four
        // sources stay free.
        Run("click SoundButton", "wait 0.5");
        int before = Log.Length;
        Run("click PoolButton1");
        Assert.DoesNotContain(sources, s => s.isPlaying);
        Assert.DoesNotContain("Sound played", Log.Substring(before));
        Assert.Equal(4, Free());
    }

    [Fact]
    public void AnalyticsEventsReachTheLogAFifthOfASecondAfterTheirTrigger()
    {
        Open("Game");
        Run("wait 11", "click PoolButton0", "click TileView_4_3");
        // Nothing is logged at the play itself; the event appears 0.2 s later.
        Assert.DoesNotContain("Model Played: Red Minion", Log);
        Run("wait 0.2");
        Assert.Contains("Analytics event: On Played Position {Model Played: Red Minion}", Log);
    }

    [Fact]
    public void TheSecondScoreBarsFollowTheFillOneAtOnceTheOtherASecondLater()
    {
        Open("Game");
        RectTransform fill = Find<Slider>().fillRect;
        RectTransform blue = (RectTransform)GameObject.Find("SecondScoreBarBlue").transform;
        RectTransform orange = (RectTransform)GameObject.Find("SecondScoreBarOrange").transform;

        // The computer scored: blue follows at once.
        Run("wait 7");
        // By 7 s the computer has scored and the fill stands at 0.625.
        Assert.Equal(0.625f, fill.anchorMax.x, 3);
        Assert.Equal(fill.anchorMax.x, blue.anchorMax.x);
        Assert.NotEqual(fill.anchorMax.x, orange.anchorMax.x);

        // The player scored: orange follows at once, blue a second later.
        Run("wait 4", "click PoolButton0", "click TileView_4_3", "wait 1");
        float before = blue.anchorMax.x;
        Assert.Equal(fill.anchorMax.x, orange.anchorMax.x);
        // Blue still lags the fill for a second after the player's play.
        Assert.NotEqual(fill.anchorMax.x, before);
        Run("wait 1");
        Assert.Equal(fill.anchorMax.x, blue.anchorMax.x);
    }

    [Fact]
    public void TheAbominationPulsesWhileOnTheBoardAndStopsWhenItLeaves()
    {
        ResumeAfterAWin(Saved(11, 6, 5, 9, 12, 13));
        TileView view = Find<BoardClientController>().TileViews.First(v => v.name == "TileView_3_3");
        Transform pulse = view.AnimationObject.transform;
        // Up to 1.08, down to 0.95, and up again: the turning points frame by frame.
        var turns = new System.Collections.Generic.List<string>();
        // rising is +1 while the scale grows and -1 while it shrinks; a change against that sign
        // is a turning point, and the previous value is recorded.
        float last = pulse.localScale.x, rising = 1;
        for (int i = 0; i < 150; i++)
        {
            Host.RunFrame();
            if ((pulse.localScale.x - last) * rising < 0)
            {
                turns.Add(last.ToString("0.00"));
                rising = -rising;
            }
            last = pulse.localScale.x;
        }
        Assert.Equal(new[] { "1.08", "0.95", "1.08", "0.95" }, turns.Take(4));

        // Its last turn ends: it leaves the board and the pulse stops.
        Run("wait 2", "click EndTurnButton", "wait 2");
        // With one turn left, ending this turn removes the abomination, its view drops the
        // animation object, and the scale no longer changes.
        Assert.Null(view.AnimationObject);
        Vector3 scale = pulse.localScale;
        Run("wait 1");
        Assert.Equal(scale, pulse.localScale);
    }
}
