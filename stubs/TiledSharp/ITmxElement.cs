// Replaces TiledSharp's ITmxElement (see README): own code written from the callers in TmxController.cs and TmxLayer.cs.
namespace TiledSharp
{
    /// <summary>
    /// A named element of a map (a layer or an object group), found by name in a TmxList.
    /// </summary>
    public interface ITmxElement
    {
        string Name { get; }
    }
}
