/// <summary>
/// Steps of the plunger. Spotting is the default value.
/// </summary>
public enum PlungerStateEnum
{
    Spotting = 0,
    WillPlung,
    Swimming,
    GettingOut
}
