using UnityEngine;

/// <summary>
/// What a molus effect may read and change on its receiver.
/// </summary>
public interface IMolusEffectReceiverRestricted
{
    AbstractMolusEffectReceiverBaseVisualBehaviour MolusEffectReceiverVisualBehaviour { get; }
    int NbMovesPerTurn { get; }
    GameObject Prefab { get; }

    void UpdatePrefab(GameObject prefab);
    void UpdatePrefabAtNewCoordinatesAndDirection(GameObject prefab, TileCoordinates coords, DirectionEnum direction);
}
