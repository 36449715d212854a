/*
 * Draws a spinning ball-shaped cloud as a blended stack of slices through a 3D texture. Init
 * builds a 32x32x32 RGBA texture once, and Resize sets the viewport and a perspective projection.
 * Each Render call advances the angle, rotates the texture matrix about the texture centre and
 * draws 64 view-aligned quads from back to front. Render then restores the blend, texture and
 * matrix state. All calls need a current GL context; before Init the texture name is 0, and before
 * Resize the projection is identity.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Draws a density volume as a stack of alpha-blended slices through a 3D texture, turning a
    /// little each frame. The volume is a 32^3 ball whose density falls off from the centre.
    /// </summary>
    public class VolumeRendering
    {
        /// <summary>
        /// The texture holds 32*32*32 voxels of 4 bytes each, which is 131072 bytes.
        /// </summary>
        private const int SIZE = 32;
        /// <summary>
        /// This is the number of quads drawn per frame; more slices give a smoother volume but cost
        /// more blending.
        /// </summary>
        private const int SLICES = 64;
        private int _texture;
        /// <summary>
        /// Degrees, kept in the range [0, 360).
        /// </summary>
        private double _angle;
        /// <summary>
        /// Stays identity until Resize is called with a positive area.
        /// </summary>
        private Matrix4d _projection = Matrix4d.Identity;

        public void Init()
        {
            // x varies fastest, then y, then z, with i advancing 4 bytes per voxel; this matches
            // the width, height, depth order that TexImage3D reads.
            var voxels = new byte[SIZE * SIZE * SIZE * 4];
            for (int z = 0, i = 0; z < SIZE; z++)
                for (int y = 0; y < SIZE; y++)
                    for (int x = 0; x < SIZE; x++, i += 4)
                    {
                        // These are the offsets of the voxel centre from the cube centre; for x =
                        // 0, dx = 0.5/32 - 0.5 = -0.484375.
                        double dx = (x + 0.5) / SIZE - 0.5, dy = (y + 0.5) / SIZE - 0.5, dz = (z + 0.5) / SIZE - 0.5;
                        // Density is 1 at the centre and falls linearly to 0 at distance 0.5,
                        // clamped to 0 in the corners. For voxel (16,16,16) the distance is about
                        // 0.02706, giving a density of about 0.9459.
                        double density = System.Math.Max(0, 1 - 2 * System.Math.Sqrt(dx * dx + dy * dy + dz * dz));
                        // For a density of 0.9459, the byte casts truncate to R 241, G 121, B 13
                        // and A 60. An empty voxel is blue but has alpha 0, so it stays invisible.
                        voxels[i] = (byte)(255 * density);
                        voxels[i + 1] = (byte)(128 * density);
                        voxels[i + 2] = (byte)(255 * (1 - density));
                        voxels[i + 3] = (byte)(64 * density);
                    }

            _texture = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture3D, _texture);
            // Linear filtering blends neighbouring voxels. Clamping stops rotated coordinates that
            // leave [0,1] near the quad corners from wrapping to the opposite face.
            GL.TexParameter(TextureTarget.Texture3D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture3D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture3D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture3D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture3D, TextureParameterName.TextureWrapR, (int)TextureWrapMode.ClampToEdge);
            GL.TexImage3D(TextureTarget.Texture3D, 0, PixelInternalFormat.Rgba, SIZE, SIZE, SIZE, 0, PixelFormat.Rgba, PixelType.UnsignedByte, voxels);
            GL.BindTexture(TextureTarget.Texture3D, 0);
        }

        public void Resize(int width, int height)
        {
            // A zero or negative area is skipped, which avoids dividing by zero height in the
            // aspect ratio and keeps the previous projection.
            if (width * height <= 0)
            {
                return;
            }
            GL.Viewport(0, 0, width, height);
            // The 45-degree field of view with near 0.1 and far 10 contains the cube placed 2.5
            // units in front of the eye.
            _projection = Matrix4d.CreatePerspectiveFieldOfView(System.Math.PI / 4, width / (double)height, 0.1, 10);
        }

        /// <summary>
        /// The slices lie in the view plane from back to front; the texture coordinates are turned
        /// instead of the slices, so the stack always faces the eye.
        /// </summary>
        public void Render()
        {
            // At 0.5 degrees per call, a full turn takes 720 frames.
            _angle = (_angle + 0.5) % 360;
            var projection = _projection;
            var modelView = Matrix4d.CreateTranslation(0, 0, -2.5);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref projection);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref modelView);
            // The texture matrix moves to the texture centre, rotates about y and moves back, so
            // the texture spins in place while the quads stay facing the eye.
            GL.MatrixMode(MatrixMode.Texture);
            GL.LoadIdentity();
            GL.Translate(0.5, 0.5, 0.5);
            GL.Rotate(_angle, 0, 1, 0);
            GL.Translate(-0.5, -0.5, -0.5);

            GL.Enable(EnableCap.Texture3DExt);
            GL.Enable(EnableCap.Blend);
            // Over-blending like this is correct only when slices are drawn far to near. Slice 0
            // sits at z = -0.4921875, the farthest from the eye.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.BindTexture(TextureTarget.Texture3D, _texture);
            GL.Begin(PrimitiveType.Quads);
            for (int i = 0; i < SLICES; i++)
            {
                // r is the texture depth at the slice centre, from 0.0078125 for slice 0 to
                // 0.9921875 for slice 63. z = r - 0.5 places the quad at the same depth in model
                // space.
                float r = (i + 0.5f) / SLICES;
                float z = r - 0.5f;
                GL.TexCoord3(0f, 0f, r); GL.Vertex3(-0.5f, -0.5f, z);
                GL.TexCoord3(1f, 0f, r); GL.Vertex3(0.5f, -0.5f, z);
                GL.TexCoord3(1f, 1f, r); GL.Vertex3(0.5f, 0.5f, z);
                GL.TexCoord3(0f, 1f, r); GL.Vertex3(-0.5f, 0.5f, z);
            }
            GL.End();
            GL.BindTexture(TextureTarget.Texture3D, 0);
            GL.Disable(EnableCap.Blend);
            GL.Disable(EnableCap.Texture3DExt);
            // The texture matrix is reset so later texturing is not rotated, and the mode is left
            // on Modelview for the code that follows.
            GL.MatrixMode(MatrixMode.Texture);
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Modelview);
        }
    }
}
