/// <summary>
/// Aim counted on one kind of pool object, matched by prefab name and sprite name. Every trigger
/// except NbMoveInputsUpdate is checked against poolObject. When both names match, the counter goes
/// up by one. The trigger that makes the counter equal the occurrence number returns HasJustSucceed
/// for a Mandatory aim and HasJustFailed otherwise. Mismatches, move-input triggers and counts
/// before or past the target return NoUpdate.
/// </summary>
public class ObjectRegulationAim : BaseAim
{
    private string _poolObjectPrefabName;
    private string _poolObjectSpriteName;

    public ObjectRegulationAim(int index, string spriteName, AimRegulationTypeEnum regulationType, int occurenceNumber,
        string poolObjectPrefabName, string poolObjectSpriteName) :
        base (index, spriteName, regulationType, occurenceNumber)
    {
        _poolObjectPrefabName = poolObjectPrefabName;
        _poolObjectSpriteName = poolObjectSpriteName;
    }

    /// <summary>
    /// Used by Clone. It carries over the match names and the trigger count.
    /// </summary>
    private ObjectRegulationAim(ObjectRegulationAim original) :
        this (original.Index, original.SpriteName, original.RegulationType, original.OccurenceNumber,
            original._poolObjectPrefabName, original._poolObjectSpriteName)
    {
        _triggeredNumber = original._triggeredNumber;
    }

    public override IAim Clone()
    {
        return new ObjectRegulationAim(this);
    }

    public override AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        if (checkTrigger == AimedGoalCompletionTriggerEnum.NbMoveInputsUpdate)
        {
            return AimStatusUpdateOnTriggerEnum.NoUpdate;
        }

        // For any trigger other than move input, poolObject, its Item, its Entity and its Prefab
        // must all be non-null, or this line throws. Example: with an occurrence number of 2 on a
        // Mandatory aim, two matching objects give NoUpdate and then HasJustSucceed, and a third
        // gives NoUpdate.
        if (poolObject.Item.Entity.Prefab.name == _poolObjectPrefabName && poolObject.Item.SpriteName == _poolObjectSpriteName)
        {
            _triggeredNumber++;
            if (_triggeredNumber == _occurenceNumber)
            {
                if (_regulationType == AimRegulationTypeEnum.Mandatory)
                {
                    return AimStatusUpdateOnTriggerEnum.HasJustSucceed;
                }
                else
                {
                    return AimStatusUpdateOnTriggerEnum.HasJustFailed;
                }
            }
            else
            {
                return AimStatusUpdateOnTriggerEnum.NoUpdate;
            }
        }

        return AimStatusUpdateOnTriggerEnum.NoUpdate;
    }
}
