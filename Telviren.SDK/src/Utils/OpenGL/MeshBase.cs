using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Utils.OpenGL
{
	internal abstract class MeshBase : IMesh
	{
		public abstract void Render();

		public MeshBase()
		{
			Vertices = new DummyVertexBuffer();
			Material = new DummyTexture();
			Mask = new DummyTexture();

			// No-op delegates match the default DepthCheck of false.
			EnableDepthTestCheck = EnableDepthTestFalse;
			DisableDepthTestCheck = DisableDepthTestFalse;

			// New meshes default to MIXTURE, which uses both Material and Mask.
			Blend = BlendMode.MIXTURE;
		}

		protected void EnableDepthTestTrue()
		{
			GL.Enable(EnableCap.DepthTest);
		}

		protected void DisableDepthTestTrue()
		{
			GL.Disable(EnableCap.DepthTest);
		}

		protected void EnableDepthTestFalse()
		{
		}

		protected void DisableDepthTestFalse()
		{
		}

		/// <summary>
		/// The setters do not dispose the object being replaced; only the objects present when
		/// Dispose runs are released.
		/// </summary>
		public IVertexBuffer Vertices
		{
			get;
			set;
		}

		public ITexture Material
		{
			get;
			set;
		}

		public ITexture Mask
		{
			get;
			set;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Disposes whichever Vertices, Material and Mask are assigned at that moment; later calls
		/// return at once.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				Vertices.Dispose();
				Material.Dispose();
				Mask.Dispose();
			}

			_disposed = true;
		}

		/// <summary>
		/// The setter swaps the delegates immediately, so a change affects the next Render.
		/// </summary>
		public bool DepthCheck
		{
			get
			{
				return _hasDepth;
			}
			set
			{
				_hasDepth = value;
				if (_hasDepth)
				{
					EnableDepthTestCheck = EnableDepthTestTrue;
					DisableDepthTestCheck = DisableDepthTestTrue;
				}
				else
				{
					EnableDepthTestCheck = EnableDepthTestFalse;
					DisableDepthTestCheck = DisableDepthTestFalse;
				}
			}
		}

		private bool _hasDepth;

		public BlendMode Blend
		{
			get;
			set;
		}

		/// <summary>
		/// Delegates chosen by DepthCheck let Render call one method either way.
		/// </summary>
		protected delegate void DepthCheckCallBack();
		protected DepthCheckCallBack EnableDepthTestCheck;
		protected DepthCheckCallBack DisableDepthTestCheck;

		private bool _disposed;

		/// <summary>
		/// Empty texture: id −1, size 0×0, and every upload and enable call is ignored.
		/// </summary>
		private class DummyTexture : ITexture
		{
			public DummyTexture()
			{
				TextureID = -1;
				Size = new Size(0, 0);
			}

			public int TextureID
			{
				get;
				private set;
			}

			public Size Size
			{
				get;
				private set;
			}

			public void Upload(Bitmap bitmap)
			{
			}

			public void Enable()
			{
			}

			public void Disable()
			{
			}

			public void Dispose()
			{
			}

			public void Upload(IDecodedImage<byte[]> image)
			{
			}

			public void Upload(IDecodedImage<IntPtr> image)
			{
			}

			public void Upload(IntPtr imagePtr)
			{
			}

			/// <summary>
			/// Returns a new 1×1 bitmap on each call.
			/// </summary>
			public Bitmap GetBitmap()
			{
				return new Bitmap(1, 1);
			}

			public IDecodedImage<byte[]> GetDecodedImage()
			{
				// A 1×1 image with stride 1 and unknown format, so its Data holds one byte.
				return new InternalDecodedImage(1, 1, 1, PixelFormatType.unknown);
			}

			private class InternalRawData : IRawData<byte[]>
			{
				public InternalRawData(uint size)
				{
					Data = new byte[size];
				}

				public byte[] Data { get; set; }

				public void Dispose()
				{
					Data = null;
				}
			}

			private class InternalDecodedImage : IDecodedImage<byte[]>
			{
				public InternalDecodedImage(uint width, uint height, uint stride, PixelFormatType pixelFormat)
				{
					Width = width;
					Height = height;
					Stride = stride;
					PixelFormat = pixelFormat;
				}

				public uint Width { get; private set; }
				public uint Height { get; private set; }
				public uint Stride { get; private set; }
				public PixelFormatType PixelFormat { get; private set; }

				public void Dispose()
				{
				}

				public IRawData<byte[]> Data 
				{
					get
					{
						// Each get allocates a new buffer of Height × Stride bytes.
						return new InternalRawData(Height * Stride);
					}
				}
			}
		}

		/// <summary>
		/// Reports no vertices, normals, colours or texture coordinates, and ignores every call.
		/// </summary>
		private class DummyVertexBuffer : IVertexBuffer
		{
			public DummyVertexBuffer()
			{
			}

			public bool HasVertices 
			{ 
				get
				{
					return false;
				}
			}

			public bool HasNormals 
			{ 
				get
				{
					return false;
				}
			}

			public bool HasColors
			{ 
				get
				{
					return false;
				}
			}

			public bool HasTexCoords
			{ 
				get
				{
					return false;
				}
			}

			public void Render()
			{
			}

			public void glBegin(BeginMode mode)
			{
			}

			public void glEnd()
			{
			}

			public void RestartPrimitive()
			{
			}

			public void glColor3f(float r, float g, float b)
			{
			}

			public void glColor3fv(float[] rgb)
			{
			}

			public void glColor4f(float r, float g, float b, float a)
			{
			}

			public void glColor4fv(float[] rgba)
			{
			}

			public void glColor(Color color)
			{
			}

			public void glNormal3f(float nx, float ny, float nz)
			{
			}

			public void glNormal3fv(float[] nxyz)
			{
			}

			public void glTexCoord2f(float s, float t)
			{
			}

			public void glTexCoord2fv(float[] st)
			{
			}

			public void glVertex3f(float x, float y, float z)
			{
			}

			public void glVertex3fv(float[] xyz)
			{
			}

			public void Dispose()
			{
			}
		}
	}
}
