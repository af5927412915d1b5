/// <summary>
/// One aim of a goal: its index in the level, its sprite, and how a trigger updates it.
/// </summary>
public interface IAim
{
    int Index { get; }
    string SpriteName { get; }

    IAim Clone();
    AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject);
}
