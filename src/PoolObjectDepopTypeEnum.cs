/// <summary>
/// Why a pool object leaves the pool.
/// </summary>
public enum PoolObjectDepopTypeEnum
{
    Dump,
    EncounterHero,
    EncounterNPC,
    SelfRequest
}
