/// <summary>
/// How many turns a tile lives on the board; each value is the number of turns.
/// </summary>
public enum TemporalType
{
    Permanent = -1,
    ThreeTurns = 3
}
