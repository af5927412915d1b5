/*
 * Serializable pairing of a prefab with an entity type. ToString gives the prefab's name, or the
 * text (null) when no prefab is set.
 */
using System;
using UnityEngine;


[Serializable]
public class Entity
{
    public GameObject Prefab;
    public EntityTypeEnum EntityType;

    public Entity(GameObject prefab, EntityTypeEnum entityType)
    {
        Prefab = prefab;
        EntityType = entityType;
    }

    public override string ToString()
    {
        if (Prefab != null)
        {
            return Prefab.name;
        }
        else
        {
            return "(null)";
        }
    }
}
