/// <summary>
/// How many turns a tile lives on the board; each value is the number of turns.
/// </summary>
public enum TemporalType
{
    Permanent = -1,
    OneTurn = 1,
    TwoTurns = 2,
    ThreeTurns = 3,
    FourTurns = 4,
    FiveTurns = 5,
    SixTurns = 6,
    SevenTurns = 7,
    EightTurns = 8,
    NineTurns = 9,
    TenTurns = 10
}
