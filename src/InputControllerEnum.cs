/// <summary>
/// Four values numbered 0 to 3; Keyboard, as 0, is the default.
/// </summary>
public enum InputControllerEnum
{
    Keyboard,
    Mouse,
    Touch,
    Joystick
}
