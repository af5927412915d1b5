/// <summary>
/// Seven values numbered 0 to 6; Stopped, as 0, is the default.
/// </summary>
public enum EmitterBaseStateEnum
{
    Stopped,
    PreparingToEmit,
    WillEmit,
    IsEmitting,
    WaitingForDepop,
    EmittedIsDepopping,
    EmittedIsSelfDepopping
}
