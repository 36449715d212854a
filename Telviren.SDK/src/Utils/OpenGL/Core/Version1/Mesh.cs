/*
 * Draws a textured mesh with fixed-function OpenGL, picking the blend setup from Blend. For
 * MIXTURE it draws the vertices twice. The first pass writes only the mask's alpha into the
 * framebuffer. The second pass draws the material weighted by that stored alpha. Depth testing is
 * switched off first and turned back on around the material pass only when DepthCheck is set.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Utils.OpenGL.Core.Version1
{
	internal class Mesh : MeshBase
	{
		public override void Render()
		{
			if (Material.Size.IsEmpty)
			{
				return;
			}

			GL.Enable(EnableCap.Texture2D);
			GL.Disable(EnableCap.DepthTest);

			switch (Blend)
			{
				case BlendMode.NONE:
					GL.Disable(EnableCap.Blend);
					break;

				case BlendMode.MIXTURE:
					GL.Enable(EnableCap.Blend);
					// Mask pass: factor Zero replaces the destination with the mask's source
					// alpha, and only the alpha channel is writable.
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.Zero);
					GL.BlendEquation(BlendEquationMode.FuncAdd);
					GL.ColorMask(false, false, false, true);
					Mask.Enable();
					Vertices.Render();
					Mask.Disable();
					// Material pass: colour = material × stored alpha + existing colour × (1 −
					// stored alpha); alpha writes stay off so the mask is kept.
					GL.BlendFunc(BlendingFactorSrc.DstAlpha, BlendingFactorDest.OneMinusDstAlpha);
					GL.BlendEquation(BlendEquationMode.FuncAdd);
					GL.ColorMask(true, true, true, false);
					break;

				case BlendMode.MAX:
					GL.Enable(EnableCap.Blend);
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.DstAlpha);
					GL.BlendEquation(BlendEquationMode.Max);
					break;
			}

			Material.Enable();
			EnableDepthTestCheck();
			Vertices.Render();
			Material.Disable();
			DisableDepthTestCheck();
			GL.Disable(EnableCap.Blend);
			GL.Disable(EnableCap.Texture2D);
			// Only MIXTURE left alpha writes disabled, so only it needs them restored.
			if (Blend == BlendMode.MIXTURE)
			{
				GL.ColorMask(true, true, true, true);
			}
		}
	}
}
