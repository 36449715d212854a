/*
 * Draws an orientation view in OpenGL: a box with one color per face plus three colored axis
 * lines, all turned by a single rotation matrix. Init builds both meshes once, Update sets the
 * viewport and perspective projection for the current size, Upload refreshes the rotation from the
 * stored angles or from _nextRotation, and Render places the camera and draws the meshes under
 * that rotation. SetRollPitchYaw is the entry point that takes angles in degrees and flags the
 * window for a new upload.
 */
using System;
using System.Windows.Forms;
using Telviren.SDK.Views.Window;
using Telviren.SDK.Utils.OpenGL;
using Telviren.SDK.Interfaces;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Drawing;

namespace Telviren.Recorder.Frontend.Tabs.IMU
{
    public class WindowIMU
        : WindowBase
    {
        /// <summary>
        /// Box and axis meshes, created in Init and disposed in Exit.
        /// </summary>
        private IMesh _cube;
        private IMesh _line;
        /// <summary>
        /// Rotation applied to both meshes in Render; Upload rebuilds it from either _nextRotation
        /// or the three angles, depending on useQuad.
        /// </summary>
        private Matrix4d _rotate = Matrix4d.Identity;
        private Matrix4d _nextRotation = Matrix4d.Identity;
        /// <summary>
        /// Roll, pitch and yaw in radians, written by SetRollPitchYaw inside Lock/Release.
        /// </summary>
        private double _roll;
        private double _pitch;
        private double _yaw;
        /// <summary>
        /// Camera sits on +z at distance 3 looking toward -z, so the box (z from -1 to 1) lies 2 to
        /// 4 units away, inside the 1 to 15 clip range set in Update.
        /// </summary>
        private Vector3 _eye = new Vector3(0, 0, 3);
        private Vector3 _target = new Vector3(0, 0, -1);
        private Vector3 _up = new Vector3(0, 1, 0);
        /// <summary>
        /// When true, Upload copies _nextRotation; SetRollPitchYaw clears it so the Euler angles
        /// are used instead.
        /// </summary>
        private bool useQuad = true;

        protected override void Exit()
        {
            // The null checks let Exit run even if Init never created the meshes.
            if (_cube != null) _cube.Dispose();
            if (_line != null) _line.Dispose();
        }

        protected override void Init()
        {
            // With lighting disabled, faces take the flat glColor3f colors and the normals given
            // below have no shading effect.
            GL.ClearColor(.0f, 0.0f, 0.0f, 1);
            GL.Disable(EnableCap.Lighting);
            GL.LineWidth(3);

            _cube = MeshFactory.CreateMesh();
            _line = MeshFactory.CreateMesh();
            _cube.Vertices = VertexBufferFactory.CreateVertexBuffer();
            _line.Vertices = VertexBufferFactory.CreateVertexBuffer();
            _cube.DepthCheck = true;
            _line.DepthCheck = true;

            // draw a big cube
            _cube.Vertices.glBegin(BeginMode.Quads);
            // back
            _cube.Vertices.glColor3f(1, 1, 0);
            _cube.Vertices.glNormal3f(0, 0, -1);
            _cube.Vertices.glVertex3f(0.5f, -0.25f, -1f);
            _cube.Vertices.glNormal3f(0, 0, -1);
            _cube.Vertices.glVertex3f(0.5f, 0.25f, -1f);
            _cube.Vertices.glNormal3f(0, 0, -1);
            _cube.Vertices.glVertex3f(-0.5f, 0.25f, -1f);
            _cube.Vertices.glNormal3f(0, 0, -1);
            _cube.Vertices.glVertex3f(-0.5f, -0.25f, -1f);
            _cube.Vertices.RestartPrimitive();
            // front
            _cube.Vertices.glColor3f(.25f, .25f, .25f);
            _cube.Vertices.glNormal3f(0, 0, 1);
            _cube.Vertices.glVertex3f(0.5f, -0.25f, 1f);
            _cube.Vertices.glNormal3f(0, 0, 1);
            _cube.Vertices.glVertex3f(0.5f, 0.25f, 1f);
            _cube.Vertices.glNormal3f(0, 0, 1);
            _cube.Vertices.glVertex3f(-0.5f, 0.25f, 1f);
            _cube.Vertices.glNormal3f(0, 0, 1);
            _cube.Vertices.glVertex3f(-0.5f, -0.25f, 1f);
            _cube.Vertices.RestartPrimitive();
            // left
            _cube.Vertices.glColor3f(1, 0, 1);
            _cube.Vertices.glNormal3f(1, 0, 0);
            _cube.Vertices.glVertex3f(0.5f, -0.25f, -1f);
            _cube.Vertices.glNormal3f(1, 0, 0);
            _cube.Vertices.glVertex3f(0.5f, 0.25f, -1f);
            _cube.Vertices.glNormal3f(1, 0, 0);
            _cube.Vertices.glVertex3f(0.5f, 0.25f, 1f);
            _cube.Vertices.glNormal3f(1, 0, 0);
            _cube.Vertices.glVertex3f(0.5f, -0.25f, 1f);
            _cube.Vertices.RestartPrimitive();
            // right
            _cube.Vertices.glColor3f(0, 1, 0);
            _cube.Vertices.glNormal3f(-1, 0, 0);
            _cube.Vertices.glVertex3f(-0.5f, -0.25f, 1f);
            _cube.Vertices.glNormal3f(-1, 0, 0);
            _cube.Vertices.glVertex3f(-0.5f, 0.25f, 1f);
            _cube.Vertices.glNormal3f(-1, 0, 0);
            _cube.Vertices.glVertex3f(-0.5f, 0.25f, -1f);
            _cube.Vertices.glNormal3f(-1, 0, 0);
            _cube.Vertices.glVertex3f(-0.5f, -0.25f, -1f);
            _cube.Vertices.RestartPrimitive();
            // top
            _cube.Vertices.glColor3f(0, 0, 1);
            _cube.Vertices.glNormal3f(0, 1, 0);
            _cube.Vertices.glVertex3f(0.5f, 0.25f, 1f);
            _cube.Vertices.glNormal3f(0, 1, 0);
            _cube.Vertices.glVertex3f(0.5f, 0.25f, -1f);
            _cube.Vertices.glNormal3f(0, 1, 0);
            _cube.Vertices.glVertex3f(-0.5f, 0.25f, -1f);
            _cube.Vertices.glNormal3f(0, 1, 0);
            _cube.Vertices.glVertex3f(-0.5f, 0.25f, 1f);
            _cube.Vertices.RestartPrimitive();
            // bottom
            _cube.Vertices.glColor3f(1, 1, 1);
            _cube.Vertices.glNormal3f(0, -1, 0);
            _cube.Vertices.glVertex3f(0.5f, -0.25f, -1f);
            _cube.Vertices.glNormal3f(0, -1, 0);
            _cube.Vertices.glVertex3f(0.5f, -0.25f, 1f);
            _cube.Vertices.glNormal3f(0, -1, 0);
            _cube.Vertices.glVertex3f(-0.5f, -0.25f, 1f);
            _cube.Vertices.glNormal3f(0, -1, 0);
            _cube.Vertices.glVertex3f(-0.5f, -0.25f, -1f);
            // The last face ends the quad list with glEnd instead of RestartPrimitive.
            _cube.Vertices.glEnd();

            // draw the coordinate frame
            _line.Vertices.glBegin(BeginMode.Lines);
            // x-axis
            _line.Vertices.glColor3f(0, 1, 0);
            _line.Vertices.glVertex3f(0f, 0, 0);
            _line.Vertices.glVertex3f(2f, 0, 0);
            _line.Vertices.RestartPrimitive();
            // y-axis
            _line.Vertices.glColor3f(1, 0, 0);
            _line.Vertices.glVertex3f(0f, 0, 0);
            _line.Vertices.glVertex3f(0, 2, 0);
            _line.Vertices.RestartPrimitive();
            // z-axis
            _line.Vertices.glColor3f(0, 0, 1);
            _line.Vertices.glVertex3f(0f, 0, 0);
            _line.Vertices.glVertex3f(0, 0, -2);
            _line.Vertices.glEnd();

            // Flags the transformation as changed once the meshes exist.
            AddState(WindowGLStates.TransformationChanged);
        }

        /// <summary>
        /// Mouse input has no effect on this view; each handler is empty.
        /// </summary>
        public override void MouseDown(object sender, MouseEventArgs e) { }

        public override void MouseLeave(object sender, EventArgs e) { }

        public override void MouseMove(object sender, MouseEventArgs e) { }

        public override void MouseUp(object sender, MouseEventArgs e) { }

        public override void MouseWheel(object sender, MouseEventArgs e) { }

        protected override void PreRender() { }

        protected override void Render()
        {
            Matrix4 m;
            GL.Clear(ClearBufferMask.DepthBufferBit);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            // The view matrix is rebuilt every frame from the fixed eye and target with +Y as up.
            m = Matrix4.LookAt(_eye, _target, Vector3.UnitY);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref m);


            // Push/Pop keeps the rotation from accumulating: each frame multiplies _rotate onto
            // the fresh camera matrix only, and both meshes share it.
            GL.PushMatrix();
            GL.MultMatrix(ref _rotate);
            _line.Render();
            _cube.Render();
            GL.PopMatrix();
        }

        protected override void Update(Size size)
        {
            // A zero width or height, as when minimized, would make the aspect ratio divide by
            // zero, so the projection is left unchanged. For 800x600 the ratio is 1.333.
            if (size.Height * size.Width > 0)
            {
                GL.Viewport(0, 0, size.Width, size.Height);
                float aspectRatio = size.Width / (float)size.Height;
                // A 90-degree vertical field of view with near plane 1 and far plane 15.
                Matrix4 m = Matrix4.CreatePerspectiveFieldOfView((float)Math.PI / 2, aspectRatio, 1f, 15.0f);
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadMatrix(ref m);
            }
        }

        protected override void Upload()
        {
            // get the orientation quaternion
            if (useQuad) _rotate = _nextRotation;
            else
            {
                // Composes roll about Z, then pitch about X, then yaw about Y. Each angle is cast
                // to float before the matrix is built, so single precision applies.
                _rotate = Matrix4d.Mult(Matrix4d.Identity, Matrix4d.CreateRotationZ((float)_roll));
                _rotate = Matrix4d.Mult(_rotate, Matrix4d.CreateRotationX((float)_pitch));
                _rotate = Matrix4d.Mult(_rotate, Matrix4d.CreateRotationY((float)_yaw));
            }
        }

        public void SetRollPitchYaw(double roll, double pitch, double yaw)
        {
            Lock();
            // Degrees become radians: 90 gives PI*90/180 = 1.5708.
            _roll = Math.PI * roll / 180.0;
            _pitch = Math.PI * pitch / 180.0;
            _yaw = Math.PI * yaw / 180.0;
            useQuad = false;
            Release();
            // Raised after Release so the new angles are in place before the window prepares and
            // uploads them.
            AddState(WindowGLStates.TransformationChanged | WindowGLStates.PrepareForOpenGL);
        }

        protected override void Images()
        {
            // nothing
        }

        internal void SetRotation(Quaterniond q)
        {
            // Writes _rotate directly, without Lock and without raising any state flag.
            _rotate = Matrix4d.Rotate(q);
        }

        /// <summary>
        /// Fills the upper 3x3 of m with the rotation matrix of q; m is reset to identity first so
        /// the fourth row and column stay identity. The formula assumes q has unit length. Example:
        /// 90 degrees about Z, q = (0, 0, 0.7071, 0.7071), gives zz = zw = 0.5, so M11 = 0, M12 =
        /// -1, M21 = 1, M22 = 0 and M33 = 1.
        /// </summary>
        public static void CreateFromQuaternion(ref Quaterniond q, ref Matrix4d m)
        {
            m = Matrix4d.Identity;

            double xx = q.X * q.X;
            double xy = q.X * q.Y;
            double xz = q.X * q.Z;
            double xw = q.X * q.W;
            double yy = q.Y * q.Y;
            double yz = q.Y * q.Z;
            double yw = q.Y * q.W;
            double zz = q.Z * q.Z;
            double zw = q.Z * q.W;

            m.M11 = 1d - 2d * (yy + zz);
            m.M12 = 2d * (xy - zw);
            m.M13 = 2d * (xz + yw);
            m.M21 = 2d * (xy + zw);
            m.M22 = 1d - 2d * (xx + zz);
            m.M23 = 2d * (yz - xw);
            m.M31 = 2d * (xz - yw);
            m.M32 = 2d * (yz + xw);
            m.M33 = 1d - 2d * (xx + yy);
        }

    }
}
