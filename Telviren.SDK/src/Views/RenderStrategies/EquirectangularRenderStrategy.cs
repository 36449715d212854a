namespace Telviren.SDK.Views.RenderStrategies
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Telviren.SDK.Data.Types;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Utils.OpenGL;
    using OpenTK.Graphics.OpenGL;

    #endregion Using Directives

    /// <summary>
    ///   Implements the <see cref="IRenderStrategy" /> with an quirectangular projection.
    /// </summary>
    public class EquirectangularRenderStrategy : RenderStrategyBase
    {
        #region Fields

        /// <summary>
        /// Factor converting degrees to radians.
        /// </summary>
        private const double DegreesToRadians = 0.01745329251;

        /// <summary>
        /// Minimal horizontal field of view
        /// </summary>
        private float minHFOV = -180;
        /// <summary>
        /// Maximal horizontal field of view
        /// </summary>
        private float maxHFOV = 180;
        /// <summary>
        /// Minimal vertical field of view
        /// </summary>
        private float minVFOV = -90;
        /// <summary>
        /// Maximal vertical field of view
        /// </summary>
        private float maxVFOV = 90;

        private IRenderConfiguration<int> _iRenderConfiguration;

        /// <summary>
        /// Store the size of the control to recalculate the viewport when needed
        /// </summary>
        private Size _controlSize;

        #endregion Fields

        #region Public Methods
        
        /// <summary>
        ///   Renders the specified scene.
        /// </summary>
        public override void Render()
        {
            // The fixed pipeline draws the meshes, so any active shader program is turned off
            // first or it would override their texturing.
            if(ShaderProgram != null)
            {
                ShaderProgram.Deactivate();
            }            

            foreach (int i in RenderOrder)
            {
                // Each mesh is drawn three times, shifted by -360, 0 and +360 degrees, so quads
                // that cross the ±180 seam still fill the view on the other side. Example: a quad
                // spanning 170 to 200 also shows as -190 to -160.
                for (int loop = -1; loop <= 1; loop++)
                {
                    this.RenderCamID(Meshes[i], loop * 360d);
                }
            }
        }

        /// <summary>
        /// Draws one mesh translated horizontally by offset degrees; the push/pop pair leaves the
        /// modelview matrix as it was found.
        /// </summary>
        private void RenderCamID(IMesh mesh, double offset)
        {
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();

            // Mesh coordinates are longitude/latitude in degrees, so a translation of 360 moves
            // the mesh exactly one full turn.
            GL.Translate(offset, 0, 0);

            mesh.Render();
            GL.PopMatrix();
        }

        private static float Clamp(float value, float min, float max)
        {
            return System.Math.Min(max, System.Math.Max(min, value));
        }

        /// <summary>
        /// Specifies the dimension of the viewport.
        /// </summary>
        /// <param name="size">Size</param>
        public override void SetViewPort(Size size)
        {
            _controlSize = size;
            // The vertical bounds are passed as max then min unless flipped, which turns the image
            // upside down relative to the flipped case.
            if (!FlippedVertical)
                Utils.OpenGL.OpenGLUtils.SetViewPort(size, this.minHFOV, this.maxHFOV, this.maxVFOV, this.minVFOV);
            else
                Utils.OpenGL.OpenGLUtils.SetViewPort(size, this.minHFOV, this.maxHFOV, this.minVFOV, this.maxVFOV);
        }

        /// <summary>
        /// Always uses min then max for the vertical bounds, whatever FlippedVertical says.
        /// </summary>
        public override void SetViewPortYInverted(Size size)
        {
            _controlSize = size;
            Utils.OpenGL.OpenGLUtils.SetViewPort(size, this.minHFOV, this.maxHFOV, this.minVFOV, this.maxVFOV);
        }
        /// <summary>
        ///   Sets the horizontal vertical field of view to the given value.
        /// </summary>
        /// <param name="hfov">
        ///   The horizontal field of view.
        /// </param>
        /// <param name="vfov">
        ///   The vertical field of view.
        /// </param>
        public void SetHorizontalVerticalFieldOfView(double hfov, double vfov)
        {
            // A total angle is split evenly around zero. Example: hfov 120 gives -60..60, and hfov
            // 400 is clamped to -180..180. Negative input collapses both bounds to 0.
            this.minHFOV = Clamp(-(float)hfov / 2, -180, 0);
            this.maxHFOV = Clamp((float)hfov / 2, 0, 180);

            this.minVFOV = Clamp(-(float)vfov / 2, -90, 0);
            this.maxVFOV = Clamp((float)vfov / 2, 0, 90);
            // Reuses the last size from SetViewPort; before that call the size is empty. This path
            // ignores FlippedVertical.
            Utils.OpenGL.OpenGLUtils.SetViewPort(_controlSize, this.minHFOV, this.maxHFOV, this.maxVFOV, this.minVFOV);
        }

        public void SetHorizontalVerticalFieldOfView(double minhfov, double maxhfov, double minvfov, double maxvfov)
        {

            // Each bound is halved as well, so (-240, 240, -120, 120) gives -120..120 and -60..60.
            // A minimum above zero is clamped to 0, and a maximum below zero is clamped to 0.
            this.minHFOV = Clamp((float)minhfov / 2, -180, 0);
            this.maxHFOV = Clamp((float)maxhfov / 2, 0, 180);

            this.minVFOV = Clamp((float)minvfov / 2, -90, 0);
            this.maxVFOV = Clamp((float)maxvfov / 2, 0, 90);
            Utils.OpenGL.OpenGLUtils.SetViewPort(_controlSize, this.minHFOV, this.maxHFOV, this.maxVFOV, this.minVFOV);

        }

        /// <summary>
        /// Gets or sets the configuration of the render strategy.
        /// </summary>
        public override IRenderConfiguration<int> RenderConfiguration
        {
            get
            {
                return _iRenderConfiguration;
            }
            set
            {
                // Assigning the same instance again does nothing, so the meshes are not rebuilt.
                if (value != _iRenderConfiguration)
                {
                    // Old meshes are cleared before the new configuration is stored. Assigning
                    // null therefore leaves the strategy empty.
                    ClearRenderStrategy();
                    _iRenderConfiguration = value;
                    if (_iRenderConfiguration != null && _iRenderConfiguration.CameraServerConfiguration != null)
                    {
                        if (_iRenderConfiguration.ConfigurationLoaded)
                        {
                            // Runs only when the configuration is already loaded, and it runs
                            // before the meshes are read from it.
                            _iRenderConfiguration.HandleCameraServerConfiguration();
                        }
                        this.CreateAndSetMeshes(_iRenderConfiguration.CameraServerConfiguration);

                        // Masks are applied only to streams that have a mesh. Mask entries with no
                        // matching stream are ignored.
                        foreach (int streamIndex in this.Meshes.Keys)
                        {
                            if (_iRenderConfiguration.Masks.ContainsKey(streamIndex))
                            {
                                this.Meshes[streamIndex].Mask = _iRenderConfiguration.Masks[streamIndex];
                            }
                        }
                    }
                }
            }
        }
        #endregion Public Methods

        #region Private Functions

        /// <summary>
        /// Create a single Mesh for each CameraWindow on each Server.
        /// </summary>
        /// <param name="configuration"></param>
        private void CreateAndSetMeshes(ICameraServerConfiguration configuration)
        {
            // A missing global angle counts as 0 degrees, meaning no rotation.
            double globalYaw = (configuration.GlobalYaw != null) ? (double)configuration.GlobalYaw : 0.0f;
            double globalPitch = (configuration.GlobalPitch != null) ? (double)configuration.GlobalPitch : 0.0f;
            double globalRoll = (configuration.GlobalRoll != null) ? (double)configuration.GlobalRoll : 0.0f;

            IList<ICameraWindow> camWindows = configuration.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();

            // Draw order follows DrawingOrder across all servers, so a later window is drawn over
            // an earlier one.
            this.RenderOrder = (from windows in
                                    (from camWindow in camWindows orderby camWindow.DrawingOrder select camWindow)
                                select windows.StreamIndex).ToList();

            foreach (ICameraServer camServer in configuration.CameraServerCollection)
            {
                foreach (ICameraWindow camWindow in camServer.CameraWindowConfig.CameraWindowCollection)
                {
                    // When two windows share a StreamIndex, only the first one gets a mesh.
                    // RenderOrder still lists the index twice, so that mesh is drawn twice.
                    if (!this.Meshes.ContainsKey(camWindow.StreamIndex))
                    {
                        var mesh = MeshFactory.CreateMesh();
                        var vb = VertexBufferFactory.CreateVertexBuffer();
                        mesh.Vertices = vb;

                        this.Meshes.Add(camWindow.StreamIndex, mesh);
                        // MaskValue is clamped to 0..2 before it is cast to BlendMode. A missing
                        // value uses 1.
                        mesh.Blend = (BlendMode)((camWindow.MaskValue != null) ? System.Math.Max(System.Math.Min(camWindow.MaskValue.Value, 2), 0) : 1);

                        // Vertices are read four at a time, so the count is assumed to be a
                        // multiple of 4; a partial last group would index past the end.
                        var vertices = camWindow.MeshVertices.ToList();

                        vb.glBegin(BeginMode.Quads);
                        vb.glColor4f(1f, 1f, 1f, 1f);

                        bool firstQuad = true;

                        IVertex begin;
                        IVertex end;
                        IVertex middle1;
                        IVertex middle2;
                        for (int idx = 0; idx < vertices.Count; idx += 4)
                        {
                            // Quads are separated by a primitive restart, but not before the first
                            // quad.
                            if (!firstQuad)
                            {
                                vb.RestartPrimitive();
                            }

                            begin = vertices.ElementAt(idx);
                            end = vertices.ElementAt(idx + 1);
                            middle1 = vertices.ElementAt(idx + 2);
                            middle2 = vertices.ElementAt(idx + 3);
                            begin = ApplyRotation(begin, globalRoll, globalPitch, globalYaw);
                            end = ApplyRotation(end, globalRoll, globalPitch, globalYaw);
                            middle1 = ApplyRotation(middle1, globalRoll, globalPitch, globalYaw);
                            middle2 = ApplyRotation(middle2, globalRoll, globalPitch, globalYaw);
                            // A quad that surrounds a pole in X/Z cannot be unwrapped into one
                            // rectangle. Instead each of its four edges becomes its own quad that
                            // runs out to the pole point.
                            if (filterTopBottomQuad(begin, end, middle1, middle2))
                            {
                                //TexCoord : closest position to the pole on this quad. As we can't see the texture inside the quad,
                                //We can take any point inside it as a texcoord. Taking the closest point to the pole that is visible on camwindow
                                IVertex tmpTexCoord = new Vertex();
                                tmpTexCoord.X = 0.0f;
                                // The pole point sits on the Y axis at the same radius as begin,
                                // so after conversion its latitude is ±90.
                                tmpTexCoord.Y = (float)System.Math.Sqrt(begin.X * begin.X + begin.Y * begin.Y + begin.Z * begin.Z);
                                tmpTexCoord.Z = 0.0f; /*At pole, atan2 calculation changes all vertices on longitude 0.*/
                                tmpTexCoord = getTexcoords(begin, end, middle1, middle2, tmpTexCoord);
                                // The pole point is moved to the south pole when the quad lies
                                // below the horizon.
                                if (begin.Y < 0)
                                {
                                    tmpTexCoord.Y *= -1.0f;
                                }
                                // Each edge is drawn as begin, end, pole, pole: a degenerate quad
                                // that fills the strip between the edge and the pole row.
                                ApplyEquirectangularTransformation(begin, end, tmpTexCoord, tmpTexCoord, vb, camWindow);
                                firstQuad = false;

                                vb.RestartPrimitive();
                                ApplyEquirectangularTransformation(end, middle1, tmpTexCoord, tmpTexCoord, vb, camWindow);
                                vb.RestartPrimitive();
                                ApplyEquirectangularTransformation(middle1, middle2, tmpTexCoord, tmpTexCoord, vb, camWindow);
                                vb.RestartPrimitive();
                                ApplyEquirectangularTransformation(middle2, begin, tmpTexCoord, tmpTexCoord, vb, camWindow);
                            }
                            else
                            {
                                //Get four Position on Sphere
                                ApplyEquirectangularTransformation(begin, end, middle1, middle2, vb, camWindow);
                                firstQuad = false;
                            }
                        }
                        vb.glEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Rotate a vertex v with the angle roll on X.
        /// </summary>
        /// <param name="v">The vertex to rotate</param>
        /// <param name="roll">The angle in degree to rotate the vertex</param>
        /// <param name="pitch">The angle in degree to rotate the vertex</param>
        /// <param name="yaw">The angle in degree to rotate the vertex</param>
        /// <returns></returns>
        private static IVertex ApplyRotation(IVertex v, double roll = 0, double pitch = 0, double yaw = 0)
        {
            var vec = new OpenTK.Vector3d(v.X, v.Y, v.Z);

            // Yaw turns about Y. Pitch turns about the X axis taken back through the inverse yaw,
            // and roll turns about Z taken back through pitch and yaw. All three inputs are in
            // degrees.
            var yawRotation = OpenTK.Matrix4d.CreateRotationY(yaw * DegreesToRadians);
            var invYawRotation = OpenTK.Matrix4d.CreateRotationY(yaw * -DegreesToRadians);

            var pitchAxis = OpenTK.Vector3d.Transform(OpenTK.Vector3d.UnitX, invYawRotation);
            var pitchRotation = OpenTK.Matrix4d.CreateFromAxisAngle(pitchAxis, -pitch * DegreesToRadians);

            var rollAxis = OpenTK.Vector3d.Transform(OpenTK.Vector3d.UnitZ, OpenTK.Matrix4d.Invert(OpenTK.Matrix4d.Mult(pitchRotation, yawRotation)));
            var rollRotation = OpenTK.Matrix4d.CreateFromAxisAngle(rollAxis, -roll * DegreesToRadians);

            vec = OpenTK.Vector3d.Transform(vec, OpenTK.Matrix4d.Mult(rollRotation, OpenTK.Matrix4d.Mult(pitchRotation, yawRotation)));

            // Only the position is rotated; the texture coordinates S and T carry over unchanged.
            return new Vertex((float)vec.X, (float)vec.Y, (float)vec.Z, v.S, v.T);
        }

        /// <summary>
        /// Convert a Vertex to Equirectangular projection.
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <param name="vertexbuffer"></param>
        /// <param name="cw"></param>
        private static void ApplyEquirectangularTransformation(IVertex v0, IVertex v1, IVertex v2, IVertex v3, IVertexBuffer vertexbuffer, ICameraWindow cw)
        {
            v0 = ConvertToEquirectangularVertex(v0);
            v1 = ConvertToEquirectangularVertex(v1);
            v2 = ConvertToEquirectangularVertex(v2);
            v3 = ConvertToEquirectangularVertex(v3);

            // The order matters: each side is joined first, then the whole left edge is shifted to
            // the right edge. Reordering these calls can leave a quad stretched across the whole
            // map.
            FixLeftSides(v0, v1, v2, v3);
            FixRightSides(v0, v1, v2, v3);
            FixYawSpan(v0, v1, v2, v3);

            // VerticalFlip mirrors S and HorizontalFlip mirrors T.
            float s = cw.VerticalFlip ? 1 - v0.S : v0.S;
            float t = cw.HorizontalFlip ? 1- v0.T : v0.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v0.X, v0.Y, v0.Z);

            s = cw.VerticalFlip ? 1 - v1.S : v1.S;
            t = cw.HorizontalFlip ? 1- v1.T : v1.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v1.X, v1.Y, v1.Z);

            s = cw.VerticalFlip ? 1 - v2.S : v2.S;
            t = cw.HorizontalFlip ? 1- v2.T : v2.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v2.X, v2.Y, v2.Z);

            s = cw.VerticalFlip ? 1 - v3.S : v3.S;
            t = cw.HorizontalFlip ? 1- v3.T : v3.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v3.X, v3.Y, v3.Z);
        }

        /// <summary>
        /// Convert a Vertex to Equirectangular projection.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private static IVertex ConvertToEquirectangularVertex(IVertex v)
        {

            // Longitude is shifted by -90 so that +Z maps to 0. The result falls between -270 and
            // 90, and the seam fixes later bring it back into range. Example: +X gives -90.
            double longitude = -90 + System.Math.Atan2(v.Z, v.X) * 180.0 / System.Math.PI;
            double r_xz = System.Math.Sqrt(v.X * v.X + v.Z * v.Z);
            // The sign is inverted so that +Y maps to latitude -90.
            double latitude = -System.Math.Atan2(v.Y, r_xz) * 180.0 / System.Math.PI;
            return new Vertex((float)longitude, (float)latitude, 0f, v.S, v.T);
        }

        /// <summary>
        /// Easier implmementation because the scene is an affine transformation
        /// 
        /// Considering a Vertex is a couple of coordinates (s,t), we use a combination of vector to compute a new Vertex
        /// </summary>
        /// <param name="a">OpenGLVertex to convert P4</param>
        /// <param name="b">OpenGLVertex to convert P3</param>
        /// <param name="c"></param>
        /// <param name="d">OpenGLVertex to convert P1</param>
        /// <param name="point">OpenGLVertex to convert P2 that interest us</param>
        /// <returns></returns>
        private static IVertex getTexcoords(IVertex a, IVertex b, IVertex c, IVertex d, IVertex point)
        {
            // Finds the pole point's barycentric position within triangle a,b,d, using only X and
            // Z. If it lies outside, triangle c,b,d is used instead, and S,T are interpolated from
            // the chosen triangle.
            var origin = new OpenTK.Vector2d(a.S, a.T);
            var i = new OpenTK.Vector2d(d.S - a.S, d.T - a.T);
            var j = new OpenTK.Vector2d(b.S - a.S, b.T - a.T);

            var Vec_i = new OpenTK.Vector2d(d.X - a.X, d.Z - a.Z);
            var Vec_j = new OpenTK.Vector2d(b.X - a.X, b.Z - a.Z);

            var Vec_point = new OpenTK.Vector2d(point.X - a.X, point.Z - a.Z);

            double dotii = OpenTK.Vector2d.Dot(Vec_i, Vec_i);
            double dotij = OpenTK.Vector2d.Dot(Vec_i, Vec_j);
            double dotip = OpenTK.Vector2d.Dot(Vec_i, Vec_point);

            double dotjj = OpenTK.Vector2d.Dot(Vec_j, Vec_j);
            double dotjp = OpenTK.Vector2d.Dot(Vec_j, Vec_point);


            // If the edges are collinear in X/Z, the denominator is zero and u and v become
            // infinite or NaN.
            double invDenom = 1 / (dotii * dotjj - dotij * dotij);
            double u = (dotjj * dotip - dotij * dotjp) * invDenom;
            double v = (dotii * dotjp - dotij * dotip) * invDenom;
            if (!((u >= 0) && (v >= 0) && (u + v < 1)))
            {
                origin = new OpenTK.Vector2d(c.S, c.T);
                i = new OpenTK.Vector2d(d.S - c.S, d.T - c.T);
                j = new OpenTK.Vector2d(b.S - c.S, b.T - c.T);

                Vec_i = new OpenTK.Vector2d(d.X - c.X, d.Z - c.Z);
                Vec_j = new OpenTK.Vector2d(b.X - c.X, b.Z - c.Z);

                Vec_point = new OpenTK.Vector2d(point.X - c.X, point.Z - c.Z);

                dotii = OpenTK.Vector2d.Dot(Vec_i, Vec_i);
                dotij = OpenTK.Vector2d.Dot(Vec_i, Vec_j);
                dotip = OpenTK.Vector2d.Dot(Vec_i, Vec_point);

                dotjj = OpenTK.Vector2d.Dot(Vec_j, Vec_j);
                dotjp = OpenTK.Vector2d.Dot(Vec_j, Vec_point);


                invDenom = 1 / (dotii * dotjj - dotij * dotij);
                u = (dotjj * dotip - dotij * dotjp) * invDenom;
                v = (dotii * dotjp - dotij * dotip) * invDenom;
            }

            point.S = (float)(origin.X + i.X * u + j.X * v);
            point.T = (float)(origin.Y + i.Y * u + j.Y * v);
            return point;
        }

        /// <summary>
        /// Filter Quad's down down down and up up up.
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        private static bool filterTopBottomQuad(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            /*
             * Doing a simple raycast between pole and different gps positions on Quad (limits)
             */
            IVertex pole = new Vertex(0, 0, 0, 0, 0);
            bool inside = false;
            IVertex[] vertices = new IVertex[] { v0, v1, v2, v3 };
            // This is an even-odd ray crossing test for the origin against the quad projected onto
            // X/Z. An odd number of crossings means the quad surrounds the Y axis.
            for (int i = 0, j = vertices.Length - 1; i < vertices.Length; j = i++)
            {
                if (((vertices[i].Z > pole.Z) != (vertices[j].Z > pole.Z)) && (pole.X < (vertices[j].X - vertices[i].X) * (pole.Z - vertices[i].Z) / (vertices[j].Z - vertices[i].Z) + vertices[i].X))
                {
                    inside = !inside;
                }
            }
            return inside;

        }

        /// <summary>
        /// Fix left side of Quad.
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        private static void FixLeftSides(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            /*
             * Spans too wide. Relocating to the other
             * side (+-360deg) will correct it.
             */
            if (TooWide(v0.X, v3.X))
            {
                // Shifts v0 by a full turn toward v3 so that the left edge spans under 180
                // degrees. Example: v0 170 and v3 -170 moves v0 to -190.
                int side = (v0.X > v3.X) ? -1 : 1;
                v0.Transpose(side * 360.0f, 0, 0);
            }
        }

        /// <summary>
        /// Fixes the right side of a quad.
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        private static void FixRightSides(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            /*
             * Spans too wide. Relocating to the other
             * side (+-360deg) will correct it.
             */
            if (TooWide(v1.X, v2.X))
            {
                int side = (v1.X > v2.X) ? -1 : 1;
                v1.Transpose(side * 360.0f, 0, 0);
            }
        }

        /// <summary>
        /// Fix big Gap for a single quad. FixLeftSide and FixRightSide fix it for multiple turn
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        private static void FixYawSpan(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            /*
             * Spans too wide. Relocating to the other
             * side (+-360deg) will correct it.
             */
            if (TooWide(v0.X, v1.X))
            {
                // Moves the whole left edge by a full turn, keeping v0 and v3 together so the quad
                // stays intact.
                if (v0.X > v1.X)
                {
                    v0.Transpose(-360, 0, 0);
                    v3.Transpose(-360, 0, 0);
                }
                else
                {
                    v0.Transpose(360, 0, 0);
                    v3.Transpose(360, 0, 0);
                }
            }
        }

        /// <summary>
        /// Test if it is too wide
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static bool TooWide(float x, float y)
        {
            // A gap of more than 180 degrees along an edge is treated as having crossed the seam.
            return System.Math.Abs(x - y) > 180;
        }
        #endregion Private Functions

    }
}
