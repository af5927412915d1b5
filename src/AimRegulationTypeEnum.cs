/// <summary>
/// Whether reaching an aim's count is required (Mandatory: success) or forbidden (failure). Level
/// files give it as a number (the tile property "Reg").
/// </summary>
public enum AimRegulationTypeEnum
{
    Mandatory = 0,
    Forbidden = 1
}
