/// <summary>
/// The events after which aims are checked.
/// </summary>
public enum AimedGoalCompletionTriggerEnum
{
    NbMoveInputsUpdate,
    PoolObjectActivated,
    PoolObjectDepop
}
