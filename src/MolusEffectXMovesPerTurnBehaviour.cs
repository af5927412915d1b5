/*
 * Speed effect: while active, the receiver's moves per turn become NbMovesPerTurn, within 2 to 9,
 * and particles are shown. Withdraw restores the value saved at Apply, and both changes go through
 * the base deferral.
 */
using UnityEngine;

public class MolusEffectXMovesPerTurnBehaviour : AbstractMolusEffectBaseBehaviour
{
    public int NbMovesPerTurn;

    [HideInInspector]
    [SerializeField]
    private int _backupReceiverNbMovesPerTurn;

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();
        if (NbMovesPerTurn < 2 || NbMovesPerTurn > 9)
        {
            throw new System.Exception("RULE CONSISTENCY VIOLATION : A MolusEffectXMovesPerTurnBehaviour cannot have less than 2 moves and more then 9 moves per turn. Incriminated :" + this.gameObject.name);
        }
    }

    protected override void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        base.SetupPropertiesFromMolus(molus);

        NbMovesPerTurn = ((MolusEffectXMovesPerTurnBehaviour)molus.MolusEffectBehaviour).NbMovesPerTurn;
    }

    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        // Read before the change, so the restore gets the pre-effect value. During the receiver's
        // own turn the new count waits for the next count-down.
        _backupReceiverNbMovesPerTurn = Receiver.NbMovesPerTurn;
        UpdateReceiverNbMovesPerTurn(NbMovesPerTurn, false);

        Receiver.MolusEffectReceiverVisualBehaviour.ApplyVisualEffectSpeedOnReceiver(gameView);
    }

    public override void Withdraw()
    {
        Receiver.MolusEffectReceiverVisualBehaviour.WithdrawVisualEffectSpeedFromReceiver();

        // If the apply-turn flag is still set, this restore is stored and applied at the next
        // count-down, replacing any pending value.
        UpdateReceiverNbMovesPerTurn(_backupReceiverNbMovesPerTurn, false);

        base.Withdraw();
    }
}
