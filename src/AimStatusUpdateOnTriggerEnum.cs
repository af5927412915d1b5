/// <summary>
/// Three values numbered 0 to 2; NoUpdate, as 0, is the default.
/// </summary>
public enum AimStatusUpdateOnTriggerEnum
{
    NoUpdate,
    HasJustSucceed,
    HasJustFailed
}
