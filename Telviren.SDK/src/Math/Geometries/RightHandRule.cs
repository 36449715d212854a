/*
 * Converts transforms between a right-handed frame and OpenGL axes by conjugating them with a
 * fixed axis-swap matrix, and extracts quaternions from rotation matrices.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Math.Geometries
{
	public static class RightHandRule
	{
		/// <summary>
		/// Under OpenTK's row-vector convention this maps (x, y, z) to (x, z, -y).
		/// </summary>
		public static Matrix4d S_RHR_TO_OPENGL = new Matrix4d(
			 1.0f, 0.0f, 0.0f, 0.0f,
			 0.0f, 0.0f, -1.0f, 0.0f,
			 0.0f, 1.0f, 0.0f, 0.0f,
			 0.0f, 0.0f, 0.0f, 1.0f);

		public static Matrix4d S_RHR_TO_OPENGL_INV = Matrix4d.Invert(S_RHR_TO_OPENGL);

		public static Matrix4d ToOpenGL(Matrix4d rhr)
		{
			return S_RHR_TO_OPENGL * rhr * S_RHR_TO_OPENGL_INV;
		}

		public static Quaterniond ToOpenGL(Quaterniond q)
		{
			return RightHandRule.CreateFromMatrix(RightHandRule.ToOpenGL(Matrix4d.Rotate(q)));
		}

		public static Quaterniond CreateFromMatrix(Matrix4d m)
		{
			Quaterniond result;

			double onePlusTrace = 1 + m.M11 + m.M22 + m.M33;
			double S = 0;
			double qx = 0;
			double qy = 0;
			double qz = 0;
			double qw = 0;

			// The trace formula is used while 1 + trace is clearly positive. Otherwise the branch
			// follows the largest diagonal element, which keeps S away from zero. The identity
			// matrix gives S = 4, qw = 1 and all other components 0.
			if (onePlusTrace > 0.0000001)
			{
				S = System.Math.Sqrt(onePlusTrace) * 2;
				qx = (m.M23 - m.M32) / S;
				qy = (m.M31 - m.M13) / S;
				qz = (m.M12 - m.M21) / S;
				qw = 0.25f * S;
			}
			else if ((m.M11 > m.M22) && (m.M11 > m.M33))
			{
				S = System.Math.Sqrt(1.0 + m.M11 - m.M22 - m.M33) * 2;
				qx = 0.25f * S;
				qy = (m.M12 + m.M21) / S;
				qz = (m.M31 + m.M13) / S;
				qw = (m.M23 - m.M32) / S;
			}
			else if (m.M22 > m.M33)
			{
				S = System.Math.Sqrt(1.0 + m.M22 - m.M11 - m.M33) * 2;
				qx = (m.M12 + m.M21) / S;
				qy = 0.25f * S;
				qz = (m.M23 + m.M32) / S;
				qw = (m.M31 - m.M13) / S;
			}

			else
			{
				S = System.Math.Sqrt(1.0 + m.M33 - m.M11 - m.M22) * 2;
				qx = (m.M31 + m.M13) / S;
				qy = (m.M23 + m.M32) / S;
				qz = 0.25f * S;
				qw = (m.M12 - m.M21) / S;
			}

			result = new Quaterniond(qx, qy, qz, qw);

			return result;
		}
	}
}
