/*
 * Shows overlay text over a GL scene. Lines, positions and brushes live in three parallel lists.
 * GDI+ draws all of them into a transparent 32-bit ARGB bitmap, which is then uploaded to a GL
 * texture. Render draws that texture as one alpha-blended quad in pixel coordinates with the
 * origin at the top left, then restores the caller's projection and modelview matrices. Init must
 * run before AddLine, the Update overloads or Render, since they use the texture; Update(Size)
 * sets the size used for the projection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Telviren.SDK.Utils.OpenGL
{
	public class TextDisplay
	{
		private readonly Font TextFont = new Font(FontFamily.GenericSansSerif, 12f);
		private readonly Bitmap TextBitmap;

		private List<PointF> _positions;
		private List<string> _lines;
		private List<Brush> _colours;

		private System.Drawing.Size _clientSize;

		private ITexture _texture;

		public TextDisplay(Size areaSize)
		{
			_positions = new List<PointF>();
			_lines = new List<string>();
			_colours = new List<Brush>();

			// The bitmap size fixes both the uploaded texture size and the on-screen quad size in
			// pixels.
			TextBitmap = new Bitmap(areaSize.Width, areaSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		}

		public void Init()
		{
			_texture = TextureFactory.CreateTexture(TextBitmap.Size, PixelInternalFormat.Rgba);
		}

		public void Dispose()
		{
			if (_texture != null)
			{
				_texture.Dispose();
			}
		}

		public void Clear()
		{
			_lines.Clear();
			_positions.Clear();
			_colours.Clear();
		}

		public void AddLine(string s, PointF pos, Brush col)
		{
			// The three lists stay index-aligned; entry j of each describes line j.
			_lines.Add(s);
			_positions.Add(pos);
			_colours.Add(col);
			// Each added line redraws and re-uploads every line.
			UpdateText();
		}

		public void UpdateText()
		{
			// With no lines, nothing is redrawn or uploaded.
			if (_lines.Count > 0)
			{
				using (Graphics gfx = Graphics.FromImage(TextBitmap))
				{
					// A fully transparent clear gives alpha 0 wherever no text is drawn, so
					// blending lets the scene show through.
					gfx.Clear(System.Drawing.Color.FromArgb(0, 0, 0, 0));
					gfx.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

					for (int j = 0; j < _lines.Count; j++)
					{
						gfx.DrawString(_lines[j], TextFont, _colours[j], _positions[j]);
					}
				}

				System.Drawing.Imaging.BitmapData data = TextBitmap.LockBits(new System.Drawing.Rectangle(0, 0, TextBitmap.Width, TextBitmap.Height),
					System.Drawing.Imaging.ImageLockMode.ReadOnly, TextBitmap.PixelFormat);

				GL.BindTexture(TextureTarget.Texture2D, _texture.TextureID);
				// A 32bpp ARGB GDI+ bitmap stores its bytes as B, G, R, A, hence the Bgra source
				// format.
				GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, TextBitmap.Width, TextBitmap.Height,
					0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
				GL.BindTexture(TextureTarget.Texture2D, 0);

				TextBitmap.UnlockBits(data);
			}
		}

		public void Update(Size size)
		{
			_clientSize = size;
		}

		public void Render()
		{
			// Clears only the framebuffer's alpha channel, leaving the scene's colours.
			GL.ColorMask(false, false, false, true);
			GL.Clear(ClearBufferMask.ColorBufferBit);
			GL.ColorMask(true, true, true, true);

			Matrix4 backupMatrix = Matrix4.Identity;
			GL.GetFloat(GetPName.ModelviewMatrix, out backupMatrix);

			Matrix4 backupProjection = Matrix4.Identity;
			GL.GetFloat(GetPName.ProjectionMatrix, out backupProjection);

			// Top and bottom are swapped so y grows downward, matching GDI+: with an 800×600
			// client area, (0, 0) is the top-left pixel.
			Matrix4 projection = Matrix4.CreateOrthographicOffCenter(0, _clientSize.Width, _clientSize.Height, 0, -1, 1);

			GL.MatrixMode(MatrixMode.Projection);
			GL.LoadMatrix(ref projection);
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			GL.PushMatrix();

			GL.Enable(EnableCap.Blend);
			GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
			GL.Enable(EnableCap.Texture2D);

			_texture.Enable();
			// The quad covers the bitmap's pixel size, not the client size; texture row 0 (the
			// bitmap's top) maps to screen y 0.
			GL.Begin(BeginMode.Quads);
			GL.TexCoord2(0, 0);
			GL.Vertex2(0, 0);
			GL.TexCoord2(1, 0);
			GL.Vertex2(TextBitmap.Width, 0);
			GL.TexCoord2(1, 1);
			GL.Vertex2(TextBitmap.Width, TextBitmap.Height);
			GL.TexCoord2(0, 1);
			GL.Vertex2(0, TextBitmap.Height);
			GL.End();
			GL.PopMatrix();
			_texture.Disable();

			GL.Disable(EnableCap.Blend);
			GL.Disable(EnableCap.Texture2D);

			// The saved matrices are loaded back explicitly, so the caller's state returns even
			// though the projection stack was not pushed.
			GL.MatrixMode(MatrixMode.Projection);
			GL.LoadMatrix(ref backupProjection);
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadMatrix(ref backupMatrix);
		}

		public void Update(int ind, string newText)
		{
			// An index at or past the line count is ignored.
			if (ind < _lines.Count)
			{
				_lines[ind] = newText;
				UpdateText();
			}
		}

		public void Exit()
		{

		}
	}
}
