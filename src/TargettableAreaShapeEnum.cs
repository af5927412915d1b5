/// <summary>
/// Shape of the area a thrown molus can reach around its source tile.
/// </summary>
public enum TargettableAreaShapeEnum
{
    Circle,
    Square,
    Cross,
    DirectionLine,
    SideLine
}
