/*
 * Builds textures and picks the implementation class from the OpenGL version. Each overload
 * without a version argument reads it from OpenGLUtils.GetVersion and forwards to the matching
 * overload that takes one, so a caller that already holds a version can skip the query. The
 * System.Drawing overload first maps the bitmap pixel format to an OpenGL internal format, then
 * takes the Size-and-format path. The decoded-image overloads hand the image straight to the
 * texture constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces.Media;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Utils.OpenGL.Core.Version1;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Telviren.SDK.Utils.OpenGL
{
    public class TextureFactory
    {
        public static ITexture CreateTexture(Size size, PixelFormat pixelFormat)
        {
            IGLVersion version = OpenGLUtils.GetVersion();

            return CreateTexture(size, pixelFormat, version);
        }

        public static ITexture CreateTexture(Size size, PixelFormat pixelFormat, IGLVersion version)
        {
            // Alpha and Format8bppIndexed both become a one-channel Alpha texture, 16-bit
            // grayscale becomes Luminance16, 24bpp becomes Rgb, and 32bppRgb becomes Rgba. Apart
            // from PixelFormat.Alpha, these pairs match the bitmap formats TextureBase chooses
            // when it turns a texture back into a bitmap.
            switch (pixelFormat)
            {
                case PixelFormat.Alpha:
                    return CreateTexture(size, PixelInternalFormat.Alpha, version);

                case PixelFormat.Format8bppIndexed:
                    return CreateTexture(size, PixelInternalFormat.Alpha, version);

                case PixelFormat.Format16bppGrayScale:
                    return CreateTexture(size, PixelInternalFormat.Luminance16, version);

                case PixelFormat.Format24bppRgb:
                    return CreateTexture(size, PixelInternalFormat.Rgb, version);

                case PixelFormat.Format32bppRgb:
                    return CreateTexture(size, PixelInternalFormat.Rgba, version);

                // Any other format, such as Format32bppArgb, throws ArgumentException naming the
                // rejected value, and no texture is created.
                default:
                    throw new ArgumentException("System.Drawing.Imaging.PixelFormat not supported :" + pixelFormat);
            }
        }

        public static ITexture CreateTexture(Size size, PixelInternalFormat format)
        {
            IGLVersion version = OpenGLUtils.GetVersion();

            return CreateTexture(size, format, version);
        }

        public static ITexture CreateTexture(Size size, PixelInternalFormat format, IGLVersion version)
        {
            ITexture texture = null;

            // The 1.5 check runs before the 1.3 one. The 1.3 branch and the final fallback both
            // build the Version1 texture, so only the 1.5 check changes which class comes back.
            if (OpenGLUtils.IsSupported(version, 1, 5))
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version2.Texture(size, format);
            }
            else if (OpenGLUtils.IsSupported(version, 1, 3))
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version1.Texture(size, format);
            }
            else
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version1.Texture(size, format);
            }

            return texture;
        }

        public static ITexture CreateTexture(IDecodedImage<byte[]> image)
        {
            IGLVersion version = OpenGLUtils.GetVersion();

            return CreateTexture(image, version);
        }

        public static ITexture CreateTexture(IDecodedImage<byte[]> image, IGLVersion version)
        {
            ITexture texture = null;

            // The same version order as the Size-and-format path applies, but the image itself
            // goes to the constructor, which takes the size and pixel format from it.
            if (OpenGLUtils.IsSupported(version, 1, 5))
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version2.Texture(image);
            }
            else if (OpenGLUtils.IsSupported(version, 1, 3))
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version1.Texture(image);
            }
            else
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version1.Texture(image);
            }

            return texture;
        }

        public static ITexture CreateTexture(IDecodedImage<IntPtr> image)
        {
            IGLVersion version = OpenGLUtils.GetVersion();

            return CreateTexture(image, version);
        }

        public static ITexture CreateTexture(IDecodedImage<IntPtr> image, IGLVersion version)
        {
            ITexture texture = null;

            // Pointer-backed images follow the same version selection as byte-array images.
            if (OpenGLUtils.IsSupported(version, 1, 5))
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version2.Texture(image);
            }
            else if (OpenGLUtils.IsSupported(version, 1, 3))
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version1.Texture(image);
            }
            else
            {
                texture = new Telviren.SDK.Utils.OpenGL.Core.Version1.Texture(image);
            }

            return texture;
        }
    }
}
