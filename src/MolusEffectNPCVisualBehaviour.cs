/*
 * NPC visuals: tints the frozen visual with FrozenEffectColor after the base adds it.
 */
using UnityEngine;

public class MolusEffectNPCVisualBehaviour : AbstractMolusEffectReceiverBaseVisualBehaviour
{
    public override void ApplyVisualEffectFreezeOnReceiver(GameView gameView)
    {
        base.ApplyVisualEffectFreezeOnReceiver(gameView);

        _effectFreezeOnReceiver.Apply(FrozenEffectColor);
    }
}
