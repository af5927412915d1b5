/// <summary>
/// Three values numbered 0 to 2; Size1x2PoolBoard, as 0, is the default.
/// </summary>
public enum SizeChangeMolusEffectTypeEnum
{
    Size1x2PoolBoard,
    Size1x2Kayak,
    Size2x1PoolNoodle
}
