/// <summary>
/// Facing or moving direction on the grid. The four directions are single bits, so diagonals are
/// their unions (the boomerang combines and tests them with HasFlag).
/// </summary>
[System.Flags]
public enum DirectionEnum
{
    None = 0,
    Up = 1,
    Down = 2,
    Left = 4,
    Right = 8,
    UpLeft = Up | Left,
    UpRight = Up | Right,
    DownLeft = Down | Left,
    DownRight = Down | Right
}
