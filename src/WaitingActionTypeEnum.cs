/// <summary>
/// Two values: MoveHero is 0 and the default, and ManualMolusActivation is 1.
/// </summary>
public enum WaitingActionTypeEnum
{
    MoveHero,
    ManualMolusActivation
}
