/// <summary>
/// Two values: Json is 0 and the default, and Binary is 1.
/// </summary>
public enum SaveGameFormat
{
    Json,
    Binary
}
