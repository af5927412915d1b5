// Stand-in for Unity's OnDemandRendering (see README): the frame interval is kept; frames are never drawn anyway.
namespace UnityEngine.Rendering
{
    public static class OnDemandRendering
    {
        public static int renderFrameInterval { get; set; } = 1;
    }
}
