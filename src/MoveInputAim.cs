/// <summary>
/// Aim counted on move inputs. Each NbMoveInputsUpdate trigger adds one to the counter, and every
/// other trigger is ignored. It reports only on the trigger that makes the count equal the
/// occurrence number: HasJustSucceed if the aim is Mandatory, HasJustFailed otherwise. Later
/// triggers keep counting but return NoUpdate.
/// </summary>
public class MoveInputAim : BaseAim
{
    public MoveInputAim(int index, string spriteName, AimRegulationTypeEnum regulationType, int occurenceNumber) :
        base (index, spriteName, regulationType, occurenceNumber)
    {
        
    }

    /// <summary>
    /// Used by Clone. It copies the trigger count, so the clone continues from the same progress.
    /// </summary>
    private MoveInputAim(MoveInputAim original) :
        this (original.Index, original.SpriteName, original.RegulationType, original.OccurenceNumber)
    {
        _triggeredNumber = original._triggeredNumber;
    }

    public override IAim Clone()
    {
        return new MoveInputAim(this);
    }

    public override AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        if (checkTrigger != AimedGoalCompletionTriggerEnum.NbMoveInputsUpdate)
        {
            return AimStatusUpdateOnTriggerEnum.NoUpdate;
        }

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
}
