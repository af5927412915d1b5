/// <summary>
/// Nine values numbered 0 to 8; Decoration, as 0, is the default.
/// </summary>
public enum EntityTypeEnum
{
    Decoration,
    Ground,
    Water,
    Portal,
    Corner,
    Line,
    Hero,
    Swimmer,
    Object
}
