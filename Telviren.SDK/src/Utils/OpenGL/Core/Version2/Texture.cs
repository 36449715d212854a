/*
 * Streams whole frames of pixel data into an existing OpenGL texture through two pixel unpack
 * buffers used in turn. Init sizes both buffers at Width × Height × BytesPerPixel. Each Upload
 * copies the caller's bytes into the buffer after the one used last time. It then runs
 * TexSubImage2D with that buffer bound, so the texture is filled from GPU-side memory and not
 * straight from the caller's pointer. Dispose deletes both buffers before the base class releases
 * the texture.
 */
using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Utils.OpenGL.Core.Version2
{
	internal class Texture : TextureBase
	{
		public Texture(IDecodedImage<byte[]> image)
			: base (image)
		{
			Init();
		}

		public Texture(IDecodedImage<IntPtr> image)
			: base (image)
		{
			Init();
		}

		public Texture(Size size, PixelInternalFormat format)
			: base (size, format)
		{
			Init();
		}

		private void Init()
		{
			_index = 0;
			_pboId = new uint[2];
			// Example: a 1920×1080 texture at 4 bytes per pixel gives 8,294,400 bytes per buffer.
			int size = Size.Width * Size.Height * (int)BytesPerPixel;
			GL.GenBuffers(2, _pboId);

			GL.BindBuffer(BufferTarget.PixelUnpackBuffer, _pboId[0]);
			GL.BufferData(BufferTarget.PixelUnpackBuffer, (IntPtr)size, IntPtr.Zero, BufferUsageHint.StreamDraw);
			GL.BindBuffer(BufferTarget.PixelUnpackBuffer, 0);

			GL.BindBuffer(BufferTarget.PixelUnpackBuffer, _pboId[1]);
			GL.BufferData(BufferTarget.PixelUnpackBuffer, (IntPtr)size, IntPtr.Zero, BufferUsageHint.StreamDraw);
			GL.BindBuffer(BufferTarget.PixelUnpackBuffer, 0);

			GL.BindTexture(TextureTarget.Texture2D, TextureID);
			GL.BindBuffer(BufferTarget.PixelUnpackBuffer, _pboId[_index]);
			GL.BindTexture(TextureTarget.Texture2D, 0);
			GL.BindBuffer(BufferTarget.PixelUnpackBuffer, 0);
		}

		public override void Upload(IntPtr data)
		{
			if (TextureID > 0)
			{
				// A null source pointer, or a texture without an id, makes Upload do nothing.
				if (!IntPtr.Zero.Equals(data))
				{
					// Alternates 0 → 1 → 0, so each frame writes the buffer not used by the
					// previous frame.
					int nextIndex = (_index + 1) % 2;
					// The caller's data must hold at least this many bytes, since memcpy copies
					// exactly this count.
					int size = Size.Width * Size.Height * (int)BytesPerPixel;
					bool result = false;

					GL.BindBuffer(BufferTarget.PixelUnpackBuffer, _pboId[nextIndex]);
					// Calling BufferData with no data gives the buffer new storage, so mapping it
					// need not wait on a transfer that may still read the old contents.
					GL.BufferData(BufferTarget.PixelUnpackBuffer, (IntPtr)size, IntPtr.Zero, BufferUsageHint.StreamDraw);

					IntPtr dataPtr = GL.MapBuffer(BufferTarget.PixelUnpackBuffer, BufferAccess.WriteOnly);
					// When mapping fails the copy is skipped, and the buffer is still unmapped and
					// used below.
					if (!IntPtr.Zero.Equals(dataPtr))
					{
						NativeMethods.memcpy(dataPtr, data, size);
					}

					result = GL.UnmapBuffer(BufferTarget.PixelUnpackBuffer);
					GL.BindBuffer(BufferTarget.PixelUnpackBuffer, 0);

					GL.BindTexture(TextureTarget.Texture2D, TextureID);
					// UnmapBuffer returns false when the mapped contents were lost; the texture is
					// then filled from the previously used buffer.
					if (result)
					{
						GL.BindBuffer(BufferTarget.PixelUnpackBuffer, _pboId[nextIndex]);
					}
					else
					{
						GL.BindBuffer(BufferTarget.PixelUnpackBuffer, _pboId[_index]);
					}
					// With an unpack buffer bound, the final IntPtr.Zero is a byte offset into
					// that buffer, not a client pointer.
					GL.TexSubImage2D(TextureTarget.Texture2D, 0, 0, 0, Size.Width, Size.Height, Format, DataType, IntPtr.Zero);
					GL.BindTexture(TextureTarget.Texture2D, 0);
					GL.BindBuffer(BufferTarget.PixelUnpackBuffer, 0);
					GL.Flush();
					// The index advances even when unmapping failed.
					_index = nextIndex;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				// Deletes only if at least one id is non-zero; both ids are zeroed afterwards.
				if ((_pboId[0] + _pboId[1]) > 0)
				{
					GL.DeleteBuffers(2, _pboId);
				}
				_pboId[0] = 0;
				_pboId[1] = 0;
			}
			base.Dispose(disposing);
			_disposed = true;
		}

		private static class NativeMethods
		{
			/// <summary>
			/// Plain byte copy from the C runtime; count is in bytes and the regions must not
			/// overlap.
			/// </summary>
			[System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern IntPtr memcpy(IntPtr dest, IntPtr src, int count);
		}

		private uint[] _pboId;
		private int _index;
		private bool _disposed;
	}
}
