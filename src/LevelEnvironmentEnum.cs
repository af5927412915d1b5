/// <summary>
/// Setting of a chapter, in chapter order.
/// </summary>
public enum LevelEnvironmentEnum
{
    SwimmingPool,
    River,
    Sea
}
