/*
 * Keeps a player's name and score and copies them to and from NetworkedPlayer; a player counts as
 * a user unless its Name contains "AI".
 */
using System;
using UnityEngine;

[Serializable]
public class RuntimePlayer
{
    public bool IsUser { get { return !(Name.Contains("AI")); } }
    public int Score;
    public string Name;

    public NetworkedPlayer SerializeablePlayer
    {
        set
        {
            Score = value.Score;
            Name = value.Name;
        }
        get
        {
            return new NetworkedPlayer()
            {
                Name = Name,
                Score = Score,
            };
        }
    }
}
