// Stand-in for Unity's Texture, Texture2D and RenderTexture (see README): sizes only, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public RenderTextureFormat format { get; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // This always makes a new texture and drops the depth. Unity reuses released
            // temporaries from a pool, but ReleaseTemporary does nothing here.
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public enum RenderTextureFormat
    {
        Depth = 1,
        ARGBHalf = 2
    }

    public static class Graphics
    {
        /// <summary>Nothing is drawn here.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        /// <summary>Nothing is drawn here.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }
}
