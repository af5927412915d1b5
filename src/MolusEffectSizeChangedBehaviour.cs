/*
 * Changes a hero's size by swapping its prefab for the board, kayak or noodle prefab held by the
 * hero visuals. The receiver is placed at the molus's coordinates and direction stored in Setup.
 * Withdraw restores the prefab saved at Apply, and any receiver without hero visuals makes Apply
 * throw.
 */
using UnityEngine;

public class MolusEffectSizeChangedBehaviour : AbstractMolusEffectBaseBehaviour
{
    public SizeChangeMolusEffectTypeEnum SizeChangedType;

    [HideInInspector]
    [SerializeField]
    private GameObject _backupReceiverPrefab;
    [HideInInspector]
    [SerializeField]
    private DirectionEnum _molusDirection;
    [HideInInspector]
    [SerializeField]
    private TileCoordinates _molusCoordinates;


    protected override void OnDestroy()
    {
        base.OnDestroy();

        _backupReceiverPrefab = null;
    }

    /// <summary>
    /// Stores the molus's position and direction so Apply can place the receiver there.
    /// </summary>
    public override void Setup(CharacterBaseController receiver, MolusBaseBehaviour molus)
    {
        base.Setup(receiver, molus);

        _molusDirection = molus.MolusDirection;
        _molusCoordinates = molus.MolusCoordinates;
    }

    protected override void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        base.SetupPropertiesFromMolus(molus);

        SizeChangedType = ((MolusEffectSizeChangedBehaviour)molus.MolusEffectBehaviour).SizeChangedType;
    }

    public override void Apply(bool receiverIsMoving, GameView gameView)
    {
        base.Apply(receiverIsMoving, gameView);

        // Only hero visuals carry the replacement prefabs; anything else falls to the exception
        // below.
        if (Receiver.MolusEffectReceiverVisualBehaviour as MolusEffectHeroVisualBehaviour != null)
        {
            var receiverVisualBehaviour = Receiver.MolusEffectReceiverVisualBehaviour as MolusEffectHeroVisualBehaviour;
            // Saved before the swap so Withdraw can put the original prefab back.
            _backupReceiverPrefab = Receiver.Prefab;
            GameObject newReceiverPrefab = null;

            // An enum value with no case here leaves newReceiverPrefab null, and it is passed on
            // as is.
            switch (SizeChangedType)
            {
                case SizeChangeMolusEffectTypeEnum.Size1x2PoolBoard:
                    newReceiverPrefab = receiverVisualBehaviour.OnPoolBoardPrefab;
                    break;
                case SizeChangeMolusEffectTypeEnum.Size1x2Kayak:
                    newReceiverPrefab = receiverVisualBehaviour.OnKayakPrefab;
                    break;
                case SizeChangeMolusEffectTypeEnum.Size2x1PoolNoodle:
                    newReceiverPrefab = receiverVisualBehaviour.PoolNoodlePrefab;
                    break;
            }

            Receiver.UpdatePrefabAtNewCoordinatesAndDirection(newReceiverPrefab, _molusCoordinates, _molusDirection);

            Receiver.MolusEffectReceiverVisualBehaviour.ApplyVisualEffectSizeChangedOnReceiver(gameView);
        }
        else
        {
            throw new System.Exception("A MolusEffect BOARD cannot apply to a NPC, only on Hero");
        }
    }

    public override void Withdraw()
    {
        // Only the prefab is restored; the coordinates and direction set at Apply are left as they
        // are.
        Receiver.UpdatePrefab(_backupReceiverPrefab);

        base.Withdraw();
    }
}
