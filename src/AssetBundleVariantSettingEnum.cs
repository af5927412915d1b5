/// <summary>
/// One value, ForceHD, numbered 0, so every default instance holds it.
/// </summary>
public enum AssetBundleVariantSettingEnum
{
    ForceHD
}
