/// <summary>
/// Marks an item whose WaterShadesController can be set up from it.
/// </summary>
public interface IWaterShadeable
{
}
