/// <summary>
/// How a direction turns into another: unchanged, half turn, or a quarter turn either way.
/// </summary>
public enum DirectionComparisonEnum
{
    Same,
    Reverse,
    ClockWise,
    CounterClockWise
}
