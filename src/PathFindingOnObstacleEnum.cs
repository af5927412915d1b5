/// <summary>
/// Reaction of an AI mover to an obstacle: stop, go through it anyway, or try another direction.
/// </summary>
public enum PathFindingOnObstacleEnum
{
    Stop,
    Force,
    AttemptNewDirection
}
