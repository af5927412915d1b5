// Stand-in for the MilkshakeFX library: SettingsManager imports its namespace but calls nothing from it, so the
// namespace only has to exist.
namespace MilkshakeFX
{
    internal static class NamespaceMarker
    {
    }
}
