/// <summary>
/// Kind of aim. Level files give it as a number (the tile property "AimType"), so the order is
/// fixed.
/// </summary>
public enum AimTypeEnum
{
    SwimOut = 0,
    PoolObjectRegulation = 1,
    LessThanXMoves = 2
}
