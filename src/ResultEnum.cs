/// <summary>
/// One value, Lost, numbered 0, so a default instance holds it.
/// </summary>
public enum ResultEnum
{
    Lost
}
