/*
 * Tracks one integer leaderboard score, saved in a JSON file named after the asset and reported to
 * Google Play whenever it changes. Increment and the two compare methods change it only while the
 * game configuration is ranked. ResetMetric always changes it.
 */
using System;

using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Leaderboards/Metric")]
public class Leaderboard : ScriptableObject
{
    [SerializeField]
    private LeaderboardGoogleID LeaderboardGoogleID;

    [SerializeField]
    private LeaderboardMetric Metric;

    [SerializeField]
    private string Path;

    [SerializeField]
    private GooglePlayLeaderboards GooglePlayerLeaderboards;

    [SerializeField]
    private GameConfiguration m_GameConfiguration;

    private void OnEnable()
    {
        Path = "/" + name + ".json";
        Metric = SaveSystem.Load<LeaderboardMetric>(Path) as LeaderboardMetric;
        // If nothing usable loads, the score starts at 0.
        if (Metric == null)
        {
            Metric = new LeaderboardMetric();
        }
    }

    public void Increment(int amount)
    {
        if (m_GameConfiguration.IsRanked)
        {
            Metric.Value += amount;
            Save();
        }
    }

    public void Increment()
    {
        if (m_GameConfiguration.IsRanked)
        {
            Metric.Value++;
            Save();
        }
    }

    public void ResetMetric()
    {
        Metric.Value = 0;
        Save();
    }

    public void ChangeMetricSmallBetter(int par)
    {
        // Keeps the lowest value and treats 0 as no score yet. From 0, par 45 stores 45; a later
        // par of 50 is ignored, and a par of 30 replaces it.
        if (m_GameConfiguration.IsRanked)
            if (Metric.Value > par || Metric.Value == 0)
            {
                Metric.Value = par;
                Save();
            }
    }

    public void ChangeMetricLargeBetter(int par)
    {
        // Keeps the highest value: 10 becomes 12 on par 12 but stays 10 on par 8.
        if (m_GameConfiguration.IsRanked)
            if (Metric.Value < par)
            {
                Metric.Value = par;
                Save();
            }
    }

    private void Save()
    {
        SaveSystem.Save(Metric, Path);
        GooglePlayerLeaderboards.ReportScoreValue(LeaderboardGoogleID, Metric.Value);
    }

    [Serializable]
    private class LeaderboardMetric
    {
        public int Value = 0;
    }
}
