/// <summary>
/// Steps of the bomber boy. Idle is the default value, before he has been asked to jump.
/// </summary>
public enum NPCBomberBoyStateEnum
{
    Idle = 0,
    WillJump,
    WillBomb,
    WillSwimBack,
    GettingOut
}
