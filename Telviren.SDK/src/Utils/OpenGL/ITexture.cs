/*
 * Texture with an integer id and size that uploads from a bitmap, decoded images or a raw pointer,
 * toggles with Enable and Disable, and reads back as a bitmap or decoded image.
 */
namespace Telviren.SDK.Utils.OpenGL
{
    using Telviren.SDK.Decoding.Interfaces.Media;
    using System;
    using System.Drawing;

    public interface ITexture : IDisposable
    {
        int TextureID { get; }
        Size Size { get; }

        void Upload(Bitmap bitmap);

        void Upload(IDecodedImage<Byte[]> image);

        void Upload(IDecodedImage<IntPtr> image);

        void Upload(IntPtr image);         

        void Enable();

        void Disable();
         
        Bitmap GetBitmap();

        IDecodedImage<Byte[]> GetDecodedImage();
    }
}
