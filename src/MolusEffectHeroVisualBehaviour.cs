/*
 * Hero visuals: these hold the prefabs the size-change effect swaps in, and tint the frozen visual
 * with FrozenEffectColor.
 */
using UnityEngine;

public class MolusEffectHeroVisualBehaviour : AbstractMolusEffectReceiverBaseVisualBehaviour
{
    [HeaderAttribute("Size 1x2 MolusEffect")]
    public GameObject OnPoolBoardPrefab;
    public GameObject OnKayakPrefab;

    [HeaderAttribute("Size 2x1 MolusEffect")]
    public GameObject PoolNoodlePrefab;

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();
    }

    public override void ApplyVisualEffectFreezeOnReceiver(GameView gameView)
    {
        base.ApplyVisualEffectFreezeOnReceiver(gameView);

        // Relies on the base method having just set _effectFreezeOnReceiver.
        _effectFreezeOnReceiver.Apply(FrozenEffectColor);
    }
}
