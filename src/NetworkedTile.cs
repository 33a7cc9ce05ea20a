using System;

using UnityEngine;

/// <summary>
/// Serializable tile data. All four fields start at 0.
/// </summary>
[Serializable]
public class NetworkedTile
{
    [SerializeField]
    public int ModelId = default;

    [SerializeField]
    public int Power = default;

    [SerializeField]
    public Vector2 BoardPosition;

    [SerializeField]
    public int TimeUntilDie = default;
}
