/*
 * Uploads decoded or raw pixels into a GL 2D texture synchronously, with one TexImage2D call per
 * upload while the texture is bound.
 */
using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Utils.OpenGL.Core.Version1
{
	internal class Texture : TextureBase
	{
		public Texture(Size size, PixelInternalFormat format)
			: base (size, format)
		{
		}

		public Texture(IDecodedImage<byte[]> image)
			: base (image)
		{
		}

		public Texture(IDecodedImage<IntPtr> image)
			: base (image)
		{
		}

		/// <summary>
		/// Synchronous upload; data must hold Width * Height pixels in Format.
		/// </summary>
		public override void Upload(IntPtr data)
		{
			GL.BindTexture(TextureTarget.Texture2D, TextureID);
			// TexImage2D re-specifies level 0's whole storage on every call, with no border.
			GL.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat, Size.Width, Size.Height, 0, Format, DataType, data);
			// Unbinding leaves texture unit state clean for later calls.
			GL.BindTexture(TextureTarget.Texture2D, 0);
		}
	}
}
