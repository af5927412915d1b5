/// <summary>
/// Aim with no counter: an empty sprite name, index 0, NoUpdate for every trigger, and a fresh
/// instance as its clone. AimedGoal recognises it by type.
/// </summary>
public class SwimOutAim : IAim
{
    public string SpriteName
    {
        get { return "";}
    }

    public int Index
    {
        get { return 0; }
    }

    IAim IAim.Clone()
    {
        return new SwimOutAim();
    }

    public AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        return AimStatusUpdateOnTriggerEnum.NoUpdate;
    }
}
