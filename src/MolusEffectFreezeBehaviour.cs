/*
 * Freezes the receiver: it spawns impact particles under the sprite, adds the frozen visual and
 * sets the skip offset from LastForXTurns. Withdraw removes the visual before the base clears the
 * offset.
 */
using UnityEngine;

public class MolusEffectFreezeBehaviour : AbstractMolusEffectBaseBehaviour
{
    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        Instantiate(
            ScriptableObjectsManager.PrefabLibrary.ImpactParticleSystem,
            Receiver.MolusEffectReceiverVisualBehaviour.ReceiverSprite.transform,
            false);

        Receiver.MolusEffectReceiverVisualBehaviour.ApplyVisualEffectFreezeOnReceiver(gameView);

        // With LastForXTurns -1, the receiver skips turns forever and this effect becomes
        // permanent.
        UpdateReceiverSkipXTurns(LastForXTurns);
    }

    public override void Withdraw()
    {
        Receiver.MolusEffectReceiverVisualBehaviour.WithdrawVisualEffectFreezeFromReceiver();

        base.Withdraw();
    }
}
