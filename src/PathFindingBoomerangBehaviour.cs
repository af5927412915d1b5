/// <summary>
/// Path finding that adds a ClockWise setting and overrides none of the base behaviour.
/// </summary>
public class PathFindingBoomerangBehaviour : PathFindingBaseBehaviour
{
	public bool ClockWise;
}
