/// <summary>
/// Kind of ground outside the pool. Level files give it by name (the tile property "Type").
/// </summary>
public enum GroundTypeEnum
{
    Unknown,
    RaisedGround,
    WildWater,
    WaterFloor
}
