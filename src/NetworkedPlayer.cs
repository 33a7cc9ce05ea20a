/*
 * Holds a player's name and score. GetNetworkedPlayer returns a new object with the same two
 * values.
 */
using System;

using UnityEngine;

[Serializable]
public class NetworkedPlayer
{
    [SerializeField]
    public int Score = default;

    [SerializeField]
    public string Name;

    public NetworkedPlayer GetNetworkedPlayer()
    {
        return new NetworkedPlayer {Name = this.Name, Score = this.Score};
    }
}
