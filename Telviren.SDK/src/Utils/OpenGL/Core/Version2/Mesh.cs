/*
 * Draws a textured mesh using two texture units instead of two passes. For MIXTURE the mask sits
 * on unit 0 in Replace mode. The material goes on unit 1, whose combiner takes alpha from the
 * previous unit, which is the mask, before ordinary source-alpha blending. MAX uses blend equation
 * Max. Depth testing wraps the whole draw when DepthCheck is set. Afterwards unit 0 is returned to
 * Modulate mode and the active unit is reset to 0.
 */
using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Utils.OpenGL.Core.Version2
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
			EnableDepthTestCheck();

			switch (Blend)
			{
				case BlendMode.NONE:
					GL.Disable(EnableCap.Blend);
					break;

				case BlendMode.MIXTURE:
					GL.Enable(EnableCap.Blend);
					GL.ActiveTexture(TextureUnit.Texture0);
					Mask.Enable();
					// Replace makes unit 0 output the mask texel as is, ignoring the vertex
					// colour.
					GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Replace);
					// Unit 1 is left active so Material.Enable below binds the material there.
					GL.ActiveTexture(TextureUnit.Texture1);
					break;
					
				case BlendMode.MAX:
					break;
			}
			
			Material.Enable();
			
			switch (Blend)
			{
				case BlendMode.MIXTURE:
					// These settings apply to unit 1: its alpha comes unchanged from unit 0's
					// output (the mask), so the mask drives SrcAlpha blending.
					GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Combine);
					GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.CombineAlpha, (int)TextureEnvMode.Replace);
					GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.Src0Alpha, (int)All.Previous);
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
					GL.BlendEquation(BlendEquationMode.FuncAdd);
					break;

				case BlendMode.MAX:
					// Blending for MAX is enabled here, after Material.Enable; NONE and MIXTURE
					// already set it in the first switch.
					GL.Enable(EnableCap.Blend);
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.DstAlpha);
					GL.BlendEquation(BlendEquationMode.Max);
					break;
			}

			Vertices.Render();
			Material.Disable();
			if (Blend == BlendMode.MIXTURE)
			{
				GL.Disable(EnableCap.Texture2D);
				// Restores unit 0 to the default Modulate mode and leaves it active for later
				// drawing code.
				GL.ActiveTexture(TextureUnit.Texture0);
				GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Modulate);
			}
			Mask.Disable();

			GL.Disable(EnableCap.Blend);
			DisableDepthTestCheck();
			GL.Disable(EnableCap.Texture2D);
		}
	}
}
