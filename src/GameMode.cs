public enum GameMode
{
    Campaign,
    Local2Players,
    Ranked,
    Random,
    Test
}
