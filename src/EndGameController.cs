/*
 * Shows the end-of-match results panel and reports the match. Start fills a text table with
 * localized labels, and swaps in blue/orange player wording when the game is local two-player.
 * OnFinishGame fades the panel in, then RefreshTexts orders the two scores by winner and writes
 * the title and score lines from that table. It then sends an "End Game" analytics event and
 * updates the win/loss and match-length leaderboards. The table must be populated before
 * OnFinishGame runs, since RefreshTexts reads its keys.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EndGameController : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI m_TextTitle;
    [SerializeField]
    TextMeshProUGUI m_TextYourPoints;
    [SerializeField]
    TextMeshProUGUI m_TextEnemyPoints;
    [SerializeField]
    TextMeshProUGUI m_TextTotalPoints;
    [SerializeField]
    TextMeshProUGUI m_TextGold;
    [SerializeField]
    SerializableDictionaryStringString m_AllTexts;
    [SerializeField]
    [Range(0, 10)]
    int ScorePercentage;
    [SerializeField]
    FadePanel m_FadePanel;
    [SerializeField]
    GameConfiguration m_GameConfigurations;
    [SerializeField]
    Leaderboard m_Victories;
    [SerializeField]
    Leaderboard m_Defeats;
    [SerializeField]
    Leaderboard m_ShortestMatch;
    [SerializeField]
    Leaderboard m_LongestMatch;
    [SerializeField]
    Leaderboard m_RankedWinStreak;
    [SerializeField]
    LocalizationIds YouWon, YouLost, YourScore, EnemysScore, TotalScore;
    [SerializeField]
    LocalizationIds BluePlayerWon, OrangePlayerWon, BluePlayersScore, OrangePlayersScore;


    private void Start()
    {
        Populate();
    }

    private void Populate()
    {
        // Keys written here are the exact keys RefreshTexts reads back.
        m_AllTexts["You Won"] = Localization.Instance.Get(YouWon);
        m_AllTexts["You Lost"] = Localization.Instance.Get(YouLost);
        m_AllTexts["Your Points"] = Localization.Instance.Get(YourScore);
        m_AllTexts["Enemy Points"] = Localization.Instance.Get(EnemysScore);
        m_AllTexts["Total Points"] = Localization.Instance.Get(TotalScore);

        // In local two-player mode the win/lose and score labels are overwritten with blue/orange
        // wording; the total-points label keeps its single-player text.
        if (m_GameConfigurations.IsLocal2Players == true)
        {
            m_AllTexts["You Won"] = Localization.Instance.Get(BluePlayerWon);
            m_AllTexts["You Lost"] = Localization.Instance.Get(OrangePlayerWon);
            m_AllTexts["Your Points"] = Localization.Instance.Get(BluePlayersScore);
            m_AllTexts["Enemy Points"] = Localization.Instance.Get(OrangePlayersScore);
        }
    }

    public void OnFinishGame(GameState gameState, bool isWinner)
    {
        m_FadePanel.FadeInAnimation();
        RefreshTexts(gameState, isWinner);
    }

    private void RefreshTexts(GameState gameState, bool isWinner)
    {
        int playerScore = gameState.CurrentOpponent.RuntimePlayer.Score;
        int enemyScore = gameState.CurrentPlayer.RuntimePlayer.Score;
        int youScore, enemyScoreValue;
        bool isStartPlayer = false;
        Dictionary<string, object> data = new Dictionary<string, object>();

        if (isWinner)
        {
            // Winning: the larger score is shown as yours, so scores 12 and 7 give you 12 and the
            // enemy 7, whichever player held them.
            youScore = playerScore >= enemyScore ? playerScore : enemyScore;
            enemyScoreValue = playerScore >= enemyScore ? enemyScore : playerScore;
            m_GameConfigurations.PlayerWonAMatch = true;

            if (gameState.StartingPlayerIndex == 1)
                isStartPlayer = true;
        }
        else
        {
            if (gameState.StartingPlayerIndex == 0)
                isStartPlayer = true;
            // Losing: the smaller score is yours, so 12 and 7 give you 7 and the enemy 12; equal
            // scores give both the same value.
            youScore = playerScore < enemyScore ? playerScore : enemyScore;
            enemyScoreValue = playerScore < enemyScore ? enemyScore : playerScore;
        }
        // Margin between the two shown scores, e.g. 12 and 7 give 5; it feeds both the analytics
        // payload and the total-points line.
        var result = Mathf.Abs(youScore - enemyScoreValue);

        // The key embeds the current mode, so each mode reports its win flag under its own key.
        data.Add("P1Won " + m_GameConfigurations.CurrentMode, isWinner);
        data.Add("StartingPlayer", isStartPlayer);
        data.Add("TotalPoints", result);
        data.Add("IsDeadLock", gameState.BoardDeadLock);
        data.Add("TurnCount", gameState.TurnCount);
        data.Add("TimeSpent", gameState.MatchTime);
        data.Add("AIBehaviour", gameState.AiBehaviour.ToString() + " " + isWinner.ToString());

        // Score lines are label and number joined with no separator, so any spacing must come from
        // the localized label.
        m_TextTitle.text = isWinner ? m_AllTexts["You Won"] : m_AllTexts["You Lost"];
        m_TextYourPoints.text = m_AllTexts["Your Points"] + youScore;
        m_TextEnemyPoints.text = m_AllTexts["Enemy Points"] + enemyScoreValue;
        m_TextTotalPoints.text = m_AllTexts["Total Points"] + result;

        AnalyticsEventSender.Instance.TriggerEvent("End Game", data);
        ReportLeaderBoards(gameState, isWinner);
    }

    private void ReportLeaderBoards(GameState state, bool isWinner)
    {
        if (isWinner)
        {
            m_RankedWinStreak.Increment();
            m_Victories.Increment();
        }
        else
        {
            m_RankedWinStreak.ResetMetric();
            m_Defeats.Increment();
        }
        // The cast applies before the multiply, so any fraction of the match time is dropped
        // first: 12.8 gives 12000, not 12800.
        m_ShortestMatch.ChangeMetricSmallBetter((int)state.MatchTime * 1000);
        m_LongestMatch.ChangeMetricLargeBetter((int)state.MatchTime * 1000);
    }

    public void PressButtonPlayAgain()
    {
        m_FadePanel.FadeOutAnimation();
    }
}
