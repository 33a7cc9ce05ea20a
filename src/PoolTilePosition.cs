public enum PoolTilePosition
{
    FirstPosition,
    SecondPosition,
    ThirdPosition
}
