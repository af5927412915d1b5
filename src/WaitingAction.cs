/// <summary>
/// Pairs a pending action's type with one integer argument.
/// </summary>
public class WaitingAction
{
    public WaitingActionTypeEnum Type;
    public int Value;

    public WaitingAction(WaitingActionTypeEnum type, int value)
    {
        Type = type;
        Value = value;
    }
}
