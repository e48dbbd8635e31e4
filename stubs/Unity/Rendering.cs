// Part of the Unity stand-in (the host engine): cameras and textures. Nothing is rendered: images stay blank.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace UnityEngine
{
    public enum CameraClearFlags { SolidColor = 2 }
    public enum TextureFormat { RGB24 = 3 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Matrix4x4 projectionMatrix { get; set; }
        public RenderTexture targetTexture { get; set; }
        // The stand-in draws nothing, so the target stays blank.
        public void Render() { }
    }

    public class Texture : Object
    {
        internal int width { get; set; }
        internal int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture { width = width, height = height };
        }
        public static void ReleaseTemporary(RenderTexture temp) { DestroyImmediate(temp); }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Copies from RenderTexture.active, which is blank like this texture, so the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (RenderTexture.active == null) Debug.LogError("ReadPixels called with no active RenderTexture");
        }

        // The (blank) image of this texture's size, JPEG encoded.
        public byte[] EncodeToJPG()
        {
            using (Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}
