/// <summary>
/// Three values numbered 0 to 2; OnEncounterAnyCharacter, as 0, is the default.
/// </summary>
public enum MolusActivationTriggerEnum
{
    OnEncounterAnyCharacter,
    OnEncounterHeroOnly,
    ByPlayerManualActivation
}
