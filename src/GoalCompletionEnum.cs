/// <summary>
/// Four values numbered 0 to 3; Unknown, as 0, is the default.
/// </summary>
public enum GoalCompletionEnum
{
    Unknown,
    WillFail,
    WillSucceed,
    Completed
}
