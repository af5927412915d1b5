using UnityEngine;

/// <summary>
/// Entity type and prefab that a level file prefab name stands for.
/// </summary>
public class EntityParams
{
    public EntityTypeEnum EntityType { get; private set; }
    public GameObject GameObject { get; private set; }

    public EntityParams(EntityTypeEnum entityType, GameObject gameObject)
    {
        EntityType = entityType;
        GameObject = gameObject;
    }
}
