/*
 * Lets the receiver move only once every MoveEveryXTurns turns. Each freeze sets a skip offset of
 * MoveEveryXTurns minus one, a per-turn counter triggers the next freeze, and the counter also
 * decides when the base decrements the remaining turns.
 */
using UnityEngine;

public class MolusEffectAlternateFreezeBehaviour : AbstractMolusEffectBaseBehaviour
{
    public ushort MoveEveryXTurns;

    [HideInInspector]
    [SerializeField]
    private int _currentMoveCounter;

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();
        // The lower bound matters because 1 would give a skip count of 0, which
        // UpdateReceiverSkipXTurns rejects.
        if (MoveEveryXTurns < 2 || MoveEveryXTurns > 9)
        {
            throw new System.Exception("RULE CONSISTENCY VIOLATION : A MolusEffectAlternateFreezeBehaviour cannot move less than every 2 turns and more then every 9 turns. Incriminated :" + this.gameObject.name);
        }
    }

    protected override void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        base.SetupPropertiesFromMolus(molus);

        MoveEveryXTurns = ((MolusEffectAlternateFreezeBehaviour)molus.MolusEffectBehaviour).MoveEveryXTurns;
    }

    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        ApplyFreezeForXTurns();
    }

    /// <summary>
    /// Example with 3: Apply sets counter 0 and skip 2. The first call sets counter 1 and skips the
    /// decrement. The second sets counter 2 and decrements. The third sets counter 3, refreezes to
    /// counter 0, and skips the decrement. So remaining turns drop once per three-turn cycle.
    /// </summary>
    public override void CountDownFromRemainingTurns()
    {
        // The turn in which the effect landed does not advance the counter; the base call below
        // then clears that flag.
        if (!HasEffectJustAppliedWithinReceiverTurn)
        {
            _currentMoveCounter++;

            if (_currentMoveCounter >= MoveEveryXTurns)
            {
                ApplyFreezeForXTurns();
            }

            if (_currentMoveCounter != MoveEveryXTurns - 1)
            {
                DoNotCountDownNextTurnFromRemainingTurns = true;
            }
        }

        base.CountDownFromRemainingTurns();
    }

    private void ApplyFreezeForXTurns()
    {
        _currentMoveCounter = 0;

        UpdateReceiverSkipXTurns(MoveEveryXTurns - 1);
    }
}
