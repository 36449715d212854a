/*
 * Static helpers for a fixed-function OpenTK pipeline. They set up an orthographic projection and
 * default GL state, read the driver's GL version, convert between yaw/pitch angles, direction
 * vectors and rotation matrices, and project points between world space and window pixels.
 * Geographic helpers turn longitude/latitude/altitude into a local east-north-up frame mapped onto
 * GL axes, and turn a camera's look angle and height into a ground position. The methods keep no
 * state, and their GL calls act on whatever context is current on the calling thread.
 */
using Telviren.SDK.Math.Gis;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Telviren.SDK.Utils.OpenGL
{
    public class OpenGLUtils
    {
        public static void SetViewPort(Size size, float left, float right, float bottom, float top, float zNear, float zFar)
        {
            // Keep the Viewport the same size as the Window.
            GL.Viewport(size);

            // Replaces the projection matrix with an orthographic box. The matrix mode is still
            // Projection when this method returns.
            Matrix4 projection = Matrix4.CreateOrthographicOffCenter(left, right, bottom, top, zNear, zFar);

            GL.MatrixMode(MatrixMode.Projection);
            // reset matrix
            GL.LoadIdentity();

            // apply projection matrix
            GL.LoadMatrix(ref projection);
        }

        public static void SetViewPort(Size size, float left, float right, float bottom, float top)
        {
            // Depth range -1 to 1, which covers geometry drawn at z = 0.
            SetViewPort(size, left, right, bottom, top, -1f, 1f);
        }

        /// <summary>
        /// Sets defaults for 2D textured drawing: depth test off, so later draws cover earlier ones
        /// in call order; blending on (the blend function is not set here); lighting off.
        /// </summary>
        public static void GLInit()
        {
            GL.ClearColor(Color.Black);
            GL.Enable(EnableCap.Texture2D);
            GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
            GL.Disable(EnableCap.DepthTest);     // Disable using z buffer.
            GL.Enable(EnableCap.Blend);     // Enable blending.

            GL.Disable(EnableCap.Lighting);              // Disable default lighting.
        }

        /// <summary>
        /// Returns a unitary vector representation of
        /// the look direction based on the yaw and pitch
        /// of the camera
        /// </summary>
        /// <param name="yaw"></param>
        /// <param name="pitch"></param>
        /// <returns></returns>
        public static Vector3d CreateVector(float yaw, float pitch)
        {
            Vector3d lv;

            // Degrees to radians.
            double ryaw = yaw * System.Math.PI / 180;
            double rpitch = pitch * System.Math.PI / 180;

            double cosyaw = System.Math.Cos(ryaw);
            double sinyaw = System.Math.Sin(ryaw);
            double costhetax = System.Math.Cos(rpitch);
            double sinthetax = System.Math.Sin(rpitch);

            // Examples: yaw 0, pitch 0 gives (0, 0, 1); yaw 90 gives (1, 0, 0); pitch 90 gives (0,
            // -1, 0), so positive pitch points down -Y. Components are rounded through float.
            lv.X = (float)(sinyaw * costhetax);

            lv.Y = (float)(-sinthetax);
            lv.Z = (float)(cosyaw * costhetax);

            return lv;
        }

        # region camera_helper_functions

        public static float SetFOV(float fov, float delta)
        {
            // Subtracts delta and clamps to 3..140. Fov 60 with delta 10 gives 50; with delta -100
            // it gives 160, which is clamped to 140.
            float newFov = fov - delta;

            if (newFov > 140)
            {
                newFov = 140;
            }
            if (newFov < 3)
            {
                newFov = 3;
            }

            return newFov;
        }

        #endregion

        # region OpenGL_version checks

        public static IGLVersion GetVersion()
        {
            string version = GL.GetString(StringName.Version);

            // The GL version string begins with major.minor. Only the first and third characters
            // are read, so "4.6.0" gives 4 and 6. A null or empty string falls back to 1.1.
            if (version != null && !System.String.Empty.Equals(version))
            {
                return new GLVersion(uint.Parse(version[0].ToString()), uint.Parse((version[2].ToString())));
            }

            else
            {
                return new GLVersion(1, 1);
            }
        }

        private class GLVersion : IGLVersion
        {
            public GLVersion(UInt32 major, UInt32 minor)
            {
                Major = major;
                Minor = minor;
            }

            #region IGLVersion Members

            public uint Major
            {
                get;
                private set;
            }

            public uint Minor
            {
                get;
                private set;
            }

            public override string ToString()
            {
                return "(" + Major + "," + Minor + ")";
            }

            #endregion

        }

        public static bool IsSupported(IGLVersion version, UInt32 major, UInt32 minor)
        {
            // True when the version is at least major.minor: (3,2) passes for 3.1 and 2.9 but not
            // 3.3, and (4,0) passes for 3.3.
            return (version.Major == major && version.Minor >= minor) || version.Major > major;
        }

        public static IGLVersion GetDefaultVersion()
        {
            // defaults to OpenGL 1.1

            return new GLVersion(1, 1);
        }

        # endregion

        #region mousepicking
        /// <summary>
        /// Maps a window point back to world space through the inverse of view times projection. If
        /// that product is singular, the untouched (0, 0, 0, 1) is returned.
        /// </summary>
        public static Vector4d UnProject(Matrix4d projection, Matrix4d view, System.Drawing.Rectangle viewport, Vector2d mouse)
        {
            Vector4d vec = new Vector4d(Vector4d.UnitW);

            Matrix4d viewInv = Matrix4d.Mult(view, projection);

            if (viewInv.Determinant != 0f)
            {
                viewInv.Invert();

                // Window to normalised device coordinates: in an 800-wide viewport at X 0, mouse X
                // 400 gives 0 and mouse X 0 gives -1. Mouse Y is used without flipping.
                vec.X = 2.0 * (mouse.X - viewport.X) / viewport.Width - 1.0;
                vec.Y = 2.0 * (mouse.Y - viewport.Y) / viewport.Height - 1.0;
                // Depth 0 is the middle of the normalised depth range.
                vec.Z = 0.0f;
                vec.W = 1.0f;

                vec = Vector4d.Transform(vec, viewInv);

                // Perspective divide, skipped when W is 0 so there is no division by zero.
                if (vec.W != 0.0f)
                {
                    vec.X = vec.X / vec.W;
                    vec.Y = vec.Y / vec.W;
                    vec.Z = vec.Z / vec.W;
                }
            }

            return vec;
        }

        /// <summary>
        /// Same as the Rectangle overload, but the viewport is packed as X, Y, width in Z and
        /// height in W.
        /// </summary>
        public static Vector4d UnProject(Matrix4d projection, Matrix4d view, Vector4d viewport, Vector2d mouse)
        {
            Vector4d vec = new Vector4d(Vector4d.UnitW);


            Matrix4d viewInv = Matrix4d.Mult(view, projection);

            if (viewInv.Determinant != 0f)
            {
                viewInv.Invert();

                vec.X = 2.0 * (mouse.X - viewport.X) / viewport.Z - 1.0;
                vec.Y = 2.0 * (mouse.Y - viewport.Y) / viewport.W - 1.0;
                vec.Z = 0.0f;
                vec.W = 1.0f;

                vec = Vector4d.Transform(vec, viewInv);

                if (vec.W != 0.0f)
                {
                    vec.X = vec.X / vec.W;
                    vec.Y = vec.Y / vec.W;
                    vec.Z = vec.Z / vec.W;
                }
            }

            return vec;
        }

        public static Vector2d Project(Matrix4d projection, Matrix4d view, Vector4d viewport, Vector3d point)
        {
            Vector2d result = new Vector2d(-1, -1);
            Vector4d vec = new Vector4d(point.X, point.Y, point.Z, 1);

            // Row-vector transform: view is applied first, then projection.
            Vector4d vout = Vector4d.Transform(vec, view);
            vout = Vector4d.Transform(vout, projection);

            // if w is zero, the point is not visible
            if (vout.W == 0)
            {
                // (-1, -1) marks a point that could not be projected.
                return result;
            }

            // Multiplies by the reciprocal of W once instead of dividing each component.
            vout.W = (1 / vout.W);
            vout.X = vout.X * vout.W;
            vout.Y = vout.Y * vout.W;
            vout.Z = vout.Z * vout.W;

            result.X = ((vout.X + 1) / 2) * viewport.Z + viewport.X;
            // Pixel Y is measured from the top: with viewport Y 0 and height 600, NDC Y 1 gives 0
            // and NDC Y -1 gives 600.
            result.Y = viewport.W - viewport.Y - (((vout.Y + 1) / 2) * viewport.W + viewport.Y);
            
            return result;
        }

        public static bool GetYawPitchFromGLXYZW(Vector4d vec, out Vector2d output)
        {
            // Only X, Y and Z are used; W is ignored.
            return GetYawPitchFromGLXYZ(vec.Xyz, out output);
        }

        public static bool GetYawPitchFromGLXYZ(Vector3d vec, out Vector2d output)
        {
            bool retVal = false;
            output = Vector2d.Zero;

            // Outside -1..1, Asin gives NaN and the method returns false with output zero. Results
            // are in radians, with X holding yaw and Y holding pitch. Example: (0, 0, 1) gives yaw
            // 0 and pitch 0; (1, 0, 0) gives yaw -π/2.
            double r_pitch = System.Math.Asin(vec.Y);
            double r_yaw = -System.Math.Atan2(vec.X, vec.Z);

            if (!Double.IsNaN(r_pitch) && !Double.IsNaN(r_yaw))
            {
                output.X = r_yaw;
                output.Y = r_pitch;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Returns a matrix4d that looks to the glvector3d
        /// </summary>
        /// <param name="target">normalized target</param>
        /// <returns></returns>
        public static Matrix4d LookAtPoint(Vector3d target)
        {
            // Normalises the local copy only; Vector3d is a struct, so the caller's vector is
            // unchanged.
            target.Normalize();

            // Eye at the origin, with +Y as up.
            return Matrix4d.LookAt(new Vector3d(), target, Vector3d.UnitY);
        }
        #endregion

        // lets have more complex types here
        // support
        // http://www.opentk.com/node/1029
        #region matrix_operations

        public static Matrix4 ConvertToFloat(Matrix4d input)
        {
            // Each element is narrowed to float, losing precision beyond about seven significant
            // digits.
            return new Matrix4((float)input.M11, (float)input.M12, (float)input.M13, (float)input.M14,
                        (float)input.M21, (float)input.M22, (float)input.M23, (float)input.M24,
                        (float)input.M31, (float)input.M32, (float)input.M33, (float)input.M34,
                        (float)input.M41, (float)input.M42, (float)input.M43, (float)input.M44);
        }

        public static Matrix4d ConvertToDouble(Matrix4 input)
        {
            // Widening to double is exact, but a round trip through ConvertToFloat is not.
            return new Matrix4d((double)input.M11, (double)input.M12, (double)input.M13, (double)input.M14,
                        (double)input.M21, (double)input.M22, (double)input.M23, (double)input.M24,
                        (double)input.M31, (double)input.M32, (double)input.M33, (double)input.M34,
                        (double)input.M41, (double)input.M42, (double)input.M43, (double)input.M44);

        }

        public static Vector4d Center(IEnumerable<Vector4d> vectors)
        {
            // Averages X, Y and Z: inputs (0,0,0,w) and (2,4,6,w) give (1,2,3,1). Input W values
            // are ignored and the result's W is set to 1, except for an empty sequence, which
            // returns all zeros including W.
            Vector4d val = Vector4d.Zero;
            int count = 0;
            foreach (Vector4d vector in vectors)
            {
                val.X += vector.X;
                val.Y += vector.Y;
                val.Z += vector.Z;
                count++;
            }

            if (count != 0)
            {
                val.X = val.X / count;
                val.Y = val.Y / count;
                val.Z = val.Z / count;
                val.W = 1;
            }

            return val;
        }


        public static Vector3d Center(IEnumerable<Vector3d> vectors)
        {
            // Same averaging; empty input returns zero.
            Vector3d val = Vector3d.Zero;
            int count = 0;
            foreach (Vector3d vector in vectors)
            {
                val.X += vector.X;
                val.Y += vector.Y;
                val.Z += vector.Z;
                count++;
            }

            if (count != 0)
            {
                val.X = val.X / count;
                val.Y = val.Y / count;
                val.Z = val.Z / count;
            }

            return val;
        }

        public static Vector2d Center(IEnumerable<Vector2d> vectors)
        {
            Vector2d val = Vector2d.Zero;
            int count = 0;
            foreach (Vector2d vector in vectors)
            {
                val.X += vector.X;
                val.Y += vector.Y;
                count++;
            }

            if (count != 0)
            {
                val.X = val.X / count;
                val.Y = val.Y / count;
            }

            return val;
        }

        public static Matrix4d CreateRotationMatrixDegrees(double rollDeg, double pitchDeg, double yawDeg)
        {
            // Degrees to radians, e.g. 90 becomes π/2, keeping the argument order roll, pitch,
            // yaw.
            return CreateRotationMatrixRad(rollDeg * System.Math.PI / 180.0, pitchDeg * System.Math.PI / 180.0, yawDeg * System.Math.PI / 180.0);
        }

        /// <summary>
        /// Creates a rotation matrix Roll * Pitch * Yaw from euler angles
        /// </summary>
        /// <param name="rollRad"></param>
        /// <param name="pitchRad"></param>
        /// <param name="yawRad"></param>
        /// <returns></returns>
        public static Matrix4d CreateRotationMatrixRad(double rollRad, double pitchRad, double yawRad)
        {
            Matrix4d rotationMatrix = new Matrix4d();
            rotationMatrix = Matrix4d.Identity;

            double piCos = System.Math.Cos(pitchRad);
            double piSin = System.Math.Sin(pitchRad);
            double yCos = System.Math.Cos(yawRad);
            double ySin = System.Math.Sin(yawRad);
            double rCos = System.Math.Cos(rollRad);
            double rSin = System.Math.Sin(rollRad);

            // All sixteen elements are written explicitly. With all angles 0, every sine is 0 and
            // every cosine 1, which gives the identity; the fourth row and column never carry a
            // translation.
            rotationMatrix.M11 = yCos * rCos;
            rotationMatrix.M12 = (piCos * rSin) + ((piSin * ySin) * rCos);
            rotationMatrix.M13 = (piSin * rSin) - ((piCos * ySin) * rCos);
            rotationMatrix.M14 = 0.0;
            rotationMatrix.M21 = -yCos * rSin;
            rotationMatrix.M22 = (piCos * rCos) - ((piSin * ySin) * rSin);
            rotationMatrix.M23 = (piSin * rCos) + ((piCos * ySin) * rSin);
            rotationMatrix.M24 = 0.0;
            // Yaw alone (roll and pitch 0) sets M11 = cos, M13 = -sin, M31 = sin and M33 = cos: a
            // rotation about Y.
            rotationMatrix.M31 = ySin;
            rotationMatrix.M32 = -(piSin * yCos);
            rotationMatrix.M33 = piCos * yCos;
            rotationMatrix.M34 = 0.0;
            rotationMatrix.M41 = 0.0;
            rotationMatrix.M42 = 0.0;
            rotationMatrix.M43 = 0.0;
            rotationMatrix.M44 = 1.0;

            return rotationMatrix;
        }

        public static Vector3d LonLatAltToGL(Vector3d lonlatalt, Vector3d lonlatalt_ref)
        {
            // Same conversion with a zero offset.
            return LonLatAltToGL(lonlatalt, lonlatalt_ref, new Vector3d(0, 0, 0));
        }

        public static Vector3d LonLatAltToGL(Vector3d lonlatalt, Vector3d lonlatalt_ref, Vector3d offset)
        {
            double east = 0.0;
            double north = 0.0;
            double up = 0.0;

            // Vectors hold X = longitude, Y = latitude and Z = altitude. Transform.geographic2enu
            // receives latitude before longitude and fills east, north and up relative to the
            // reference point.
            Transform.geographic2enu(lonlatalt_ref.Y, lonlatalt_ref.X, lonlatalt_ref.Z, lonlatalt.Y, lonlatalt.X, lonlatalt.Z, 6378137.0, 298.257222101, ref east, ref north, ref up);
            // East becomes -X, up becomes Y and north becomes Z: a point 10 east, 5 north and 2
            // up, with no offset, maps to (-10, 2, 5).
            return new Vector3d(east * -1 + offset.X, up + offset.Y, north + offset.Z);
        }

        public static bool GetLonLatAlt(Vector2d yawPitch, Vector3d lonLatAlt, double heading, double height, out Vector3d output)
        {
            bool retVal = false;
            Vector3d cameraPosition = new Vector3d();
            cameraPosition.X = lonLatAlt.X;
            cameraPosition.Y = lonLatAlt.Y;

            output = Vector3d.Zero;
            // Pitch is in degrees. Since tan(π/2 + pitch) equals -cot(pitch), looking down 30
            // degrees from height 100 gives a ground distance of about 173.2.
            double cameraPitchRad = System.Math.PI * yawPitch.Y / 180.0;
            double h_dist = System.Math.Tan(System.Math.PI / 2 + cameraPitchRad) * height;


            // An upward look gives a negative distance, so no ground point is produced and output
            // stays zero.
            if (h_dist > 0)
            {
                // The look yaw plus the heading gives the bearing. Calculations.GetLocation moves
                // the camera's X, Y by h_dist along that bearing, and Z copies the input altitude.
                double bearing = yawPitch.X + heading;
                output.Xy = Calculations.GetLocation(cameraPosition.Xy, bearing, h_dist);
                output.Z = lonLatAlt.Z;
                retVal = true;
            }

            return retVal;
        }

        #endregion
    }
}
