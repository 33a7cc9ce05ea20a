/*
 * Runs networked matches with a server and two local players, then compares the log line by line
 * against the expected sequence. That sequence is the registrations, the game start and, for each
 * turn, a begin and an end line from both connections. Lines filters out score lines so that only
 * these events are compared. Turn builds the pair of lines each connection logs, with True for the
 * active player. Turns last five seconds, and only the active player's stop ends one early.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests : GameTest
{
    const string Registered = "Player registered into the server.";

    /// <summary>
    /// The log without the score lines that follow each begin-turn.
    /// </summary>
    string[] Lines()
    {
        // Splits the log into non-empty lines and drops any line containing "Score:".
        return Log.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries)
            .Where(line => !line.Contains("Score:")).ToArray();
    }

    static string[] Turn(int active, int other, string what)
    {
        return new[]
        {
            $"Connection {active}: {what} turn: True",
            $"Connection {other}: {what} turn: False"
        };
    }

    [Fact]
    public void TurnsAlternateEveryFiveSecondsAndTheCurrentPlayerStopsEarly()
    {
        Program.Start("Main", network: true);
        // Twelve seconds spans turns starting at 0, 5 and 10 s, which gives three begins and two
        // ends.
        Run("wait 12");
        string[] expected = new[] { Registered, Registered, "Begin game...", "Initialize Game" }
            .Concat(Turn(1, 2, "Begin")).Concat(Turn(1, 2, "End"))
            .Concat(Turn(2, 1, "Begin")).Concat(Turn(2, 1, "End"))
            .Concat(Turn(1, 2, "Begin")).ToArray();
        Assert.Equal(expected, Lines());

        // The stop ends the third turn at once, not at 15 s, and the next one begins.
        Run("stop 1", "wait 0.1");
        expected = expected.Concat(Turn(1, 2, "End")).Concat(Turn(2, 1, "Begin")).ToArray();
        Assert.Equal(expected, Lines());

        // The stopped turn's loop is gone: nothing more until the new turn's five seconds pass.
        Run("wait 3");
        // Three seconds into the new turn is still short of five, so no new line may appear.
        Assert.Equal(expected, Lines());
    }

    [Fact]
    public void AStopFromThePlayerWhoseTurnItIsNotIsIgnored()
    {
        Program.Start("Main", network: true);
        // Connection 2 stops during connection 1's first turn, so no turn may end.
        Run("wait 1", "stop 2", "wait 1");

        Assert.DoesNotContain(Lines(), line => line.Contains("End turn"));
    }

    [Fact]
    public void ARepeatedRegistrationIsIgnoredAndTheSecondPlayerBeginsTheGame()
    {
        // Builds the server and clients by hand. The first player's start is called once more,
        // giving three registration lines, yet the game begins only after the second client
        // connects, and connection 1 still takes the first turn.
        NetworkHost.StartServer(new GameObject("Server").AddComponent<Server>());
        Player first = new GameObject("Player1").AddComponent<Player>();
        NetworkHost.ConnectLocalClient(first);
        first.OnStartLocalPlayer();
        Run("wait 1");
        NetworkHost.ConnectLocalClient(new GameObject("Player2").AddComponent<Player>());
        Run("wait 1");

        string[] expected = new[] { Registered, Registered, Registered, "Begin game...", "Initialize Game" }
            .Concat(Turn(1, 2, "Begin")).ToArray();
        Assert.Equal(expected, Lines());
    }
}
