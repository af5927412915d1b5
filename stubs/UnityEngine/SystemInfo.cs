// Stand-in for Unity's SystemInfo (see README): a fixed desktop graphics card that supports the effects.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int graphicsShaderLevel => 50;

        public static bool supportsComputeShaders => true;

        public static bool supportsImageEffects => true;

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }
}
