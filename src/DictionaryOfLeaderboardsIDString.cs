/*
 * Maps each leaderboard enum value to a string, and is marked serializable.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DictionaryOfLeaderboardsIDString : Dictionary<LeaderboardGoogleID, string>
{
}
