/// <summary>
/// How a direction turns into another: unchanged, half turn, or a quarter turn either way.
/// Same and Identical are one value under two names.
/// </summary>
public enum DirectionComparisonEnum
{
    Identical = 0,
    Same = Identical,
    Reverse,
    ClockWise,
    CounterClockWise
}
