/// <summary>
/// None is set to 0 explicitly, so the two later values are 1 and 2.
/// </summary>
public enum HeroSpecificMolusActivationModeEnum
{
    None = 0,
    ThrowOnTargets,
    ChangeEquipmentPrefab
}
