/// <summary>
/// The layers of the game view that items are placed under.
/// </summary>
public enum PoolLayerEnum
{
    Level,
    Water,
    Pool,
    SelectableTiles,
    CheckPoint
}
