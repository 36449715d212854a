/*
 * Builds a mesh patch as a flat list of quad corners. It uses the same grid, deformation and quad
 * stages as SquarePatchGenerator, but Generate places the patch as a flat plane: MapTo3D stretches
 * the deformed grid into a plane at distance sphereRadius whose edges subtend the field-of-view
 * angles. MapTo3D then rotates the plane by roll, yaw and pitch and offsets it by a translation;
 * the shorter Generate overload passes a zero translation. MapToSphere holds the spherical
 * placement with the same rotation order. Every stage preserves the row-major order that
 * GenerateQuads indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;

using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Utils.MeshGenerators
{
    public class SquarePatchGeneratorMkII
    {
        public static List<Vertex> Generate(double sphereRadius, double sphereDistance,
                                            int horizontal_segments, int vertical_segments,
                                            double yaw, double pitch, double roll,
                                            double horizontal_fov, double vertical_fov,
                                            double k1, double k2,
                                            bool horizontalFlip, bool verticalFlip)
        {
            return Generate(sphereRadius, sphereDistance, horizontal_segments, vertical_segments,
                            yaw, pitch, roll, 
                            horizontal_fov, vertical_fov, 
                            k1, k2, 
                            horizontalFlip, verticalFlip, 
                            0, 0, 0);
        }

        /// <summary>
        /// Returns 4 * (horizontal_segments - 1) * (vertical_segments - 1) vertices. Angles are in
        /// degrees, and the translation is in the same units as sphereRadius.
        /// </summary>
        public static List<Vertex> Generate(double sphereRadius, double sphereDistance,
                                            int horizontal_segments, int vertical_segments,
                                            double yaw, double pitch, double roll,
                                            double horizontal_fov, double vertical_fov,
                                            double k1, double k2,
                                            bool horizontalFlip, bool verticalFlip,
                                            double tx, double ty, double tz)
        {
            var uniformGrid = CreateUniformGrid(horizontal_segments, vertical_segments);
            var deformedGrid = DeformGrid(uniformGrid, k1, k2, horizontalFlip, verticalFlip);

            var sphere = MapTo3D(deformedGrid, sphereRadius, yaw, pitch, roll, horizontal_fov, vertical_fov, tx, ty, tz);
            var quadSphere = GenerateQuads(sphere, horizontal_segments, vertical_segments);

            return quadSphere;
        }

        private static List<Vertex> MapTo3D(List<Vertex> grid, double sphereRadius,
                                            double yaw, double pitch, double roll,
                                            double horizontal_fov, double vertical_fov,
                                            double tx, double ty, double tz)
        {
            var result = new List<Vertex>();

            // Unlike MapToSphere, this code converts the whole FOV to radians and halves it inside
            // the tangent below.
            double screenWidth = (System.Math.PI * horizontal_fov) / 180;
            double screenHeight = (System.Math.PI * vertical_fov) / 180;

            // tan(hfov / 2) is the plane's half-width per unit distance. At 90 degrees it is 1, so
            // grid x = 1 reaches x = sphereRadius at depth sphereRadius, exactly 45 degrees off
            // centre as seen from the origin.
            double freccia = System.Math.Tan(screenWidth / 2);
            double freccia2 = System.Math.Tan(screenHeight / 2);

            double _roll = (System.Math.PI * roll) / 180;
            double _yaw = (System.Math.PI * yaw) / 180;
            double _pitch = (System.Math.PI * pitch) / 180;
            // Under OpenTK's row-vector convention, this is the X axis after
            // CreateRotationY(_yaw). Pitch therefore tilts the patch about its own horizontal axis
            // after the patch has been turned.
            Vector3d axis = new Vector3d(System.Math.Cos(_yaw), 0, -System.Math.Sin(_yaw)); //yaw rotate axis

            // Vector4d.Transform multiplies a row vector by the matrix, so the factors apply left
            // to right: scale, push out along +Z by sphereRadius, roll, yaw, then pitch. The Z
            // scale is 1 because every deformed point has Z = 0.
            Matrix4d mtr = Matrix4d.Scale(freccia * sphereRadius, freccia2 * sphereRadius, 1);
            mtr *= Matrix4d.CreateTranslation(0, 0, sphereRadius);
            mtr *= Matrix4d.CreateRotationZ(_roll);
            mtr *= Matrix4d.CreateRotationY(_yaw);
            mtr *= Matrix4d.CreateFromAxisAngle(axis, _pitch);

            // A plane differs from a sphere here. At 90 degrees across, grid x = 0.5 lands at x =
            // 0.5 r, z = r, about 26.6 degrees off centre, where MapToSphere would put it at 22.5
            // degrees. Along the horizontal centre line, the two agree only at the centre and at
            // the undeformed edges.
            foreach (var p in grid)
            {
                // W = 1 marks a point, so the matrix's translation takes effect, unlike the W = 0
                // vectors in MapToSphere.
                var v = new Vector4d(p.X, p.Y, p.Z, 1);
                var v2 = Vector4d.Transform(v, mtr);

                // tx, ty and tz are added after the matrix, so they move the rotated patch along
                // world axes and are not themselves turned by roll, yaw or pitch. The deformed
                // point's S and T are passed along unchanged.
                Vertex vertex = new Vertex((float)(v2.X + tx), (float)(v2.Y + ty), (float)(v2.Z + tz), p.S, p.T);

                result.Add(vertex);
            }

            return result;
        }

        private static List<Vertex> MapToSphere(List<Vertex> grid, double sphereRadius,
                                                double yaw, double pitch, double roll,
                                                double horizontal_fov, double vertical_fov)
        {
            var result = new List<Vertex>();

            // Half the FOV in degrees: a grid coordinate of ±1 becomes an angle of ±half the FOV.
            double screenWidth = horizontal_fov / 2.0;
            double screenHeight = vertical_fov / 2.0;

            foreach (var p in grid)
            {
                double _pX = screenWidth * p.X;
                double _pY = screenHeight * p.Y;
                double pX = (_pX * System.Math.PI) / 180;
                double pY = (_pY * System.Math.PI) / 180;


                var vertex = new Vertex();
                // These are spherical coordinates with radius sphereRadius, and grid (0, 0) lands
                // on (0, 0, sphereRadius). With a 180-degree vertical FOV, points with |y| = 1
                // reach pY = 90 degrees and collapse onto the poles.
                vertex.X = (float)(sphereRadius * System.Math.Sin(pX) * System.Math.Cos(pY));
                vertex.Y = (float)(sphereRadius * System.Math.Sin(pY));
                vertex.Z = (float)(sphereRadius * System.Math.Cos(pX) * System.Math.Cos(pY));

                vertex.S = p.S;
                vertex.T = p.T;

                result.Add(vertex);
            }

            // Roll, yaw and pitch are applied as three separate passes over the list, in that
            // order, each with W = 0 so only rotation applies. This matches the rotation order in
            // MapTo3D's matrix.
            double _roll = (roll * System.Math.PI) / 180;
            {
                Matrix4d rot = Matrix4d.CreateRotationZ(_roll);
                for (int i = 0; i < result.Count; i++)
                {
                    var vertex = result[i];
                    var v = new Vector4d(vertex.X, vertex.Y, vertex.Z, 0);
                    var v2 = Vector4d.Transform(v, rot);

                    vertex.X = (float)v2.X;
                    vertex.Y = (float)v2.Y;
                    vertex.Z = (float)v2.Z;

                    // Writing the element back stores the change whether Vertex is a value type or
                    // a reference type.
                    result[i] = vertex;
                }
            }


            double _yaw = (yaw * System.Math.PI) / 180;
            {
                Matrix4d rot = Matrix4d.CreateRotationY(_yaw);
                for (int i = 0; i < result.Count; i++)
                {
                    var vertex = result[i];
                    var v = new Vector4d(vertex.X, vertex.Y, vertex.Z, 0);
                    var v2 = Vector4d.Transform(v, rot);

                    vertex.X = (float)v2.X;
                    vertex.Y = (float)v2.Y;
                    vertex.Z = (float)v2.Z;

                    result[i] = vertex;
                }
            }

            double _pitch = (pitch * System.Math.PI) / 180;
            {
                // This is the same axis as in MapTo3D: the X axis after the yaw turn.
                Vector3d axis = new Vector3d(System.Math.Cos(_yaw), 0, -System.Math.Sin(_yaw)); //yaw rotate axis
                Matrix4d rot = Matrix4d.CreateFromAxisAngle(axis, _pitch);
                for (int i = 0; i < result.Count; i++)
                {
                    var vertex = result[i];
                    var v = new Vector4d(vertex.X, vertex.Y, vertex.Z, 0);
                    var v2 = Vector4d.Transform(v, rot);

                    vertex.X = (float)v2.X;
                    vertex.Y = (float)v2.Y;
                    vertex.Z = (float)v2.Z;

                    result[i] = vertex;
                }
            }




            return result;
        }

        private static List<Vertex> DeformGrid(List<PointF> grid, double k1, double k2, bool horizontalFlip, bool verticalFlip)
        {
            var newGrid = new List<Vertex>();

            foreach (var p in grid)
            {
                double mag = System.Math.Sqrt(p.X * p.X + p.Y * p.Y);
                // The radial factor 1 + k1 r^2 + k2 r^4 scales both coordinates. Example: k1 =
                // -0.1 at (1, 1) gives r^2 = 2 and factor 0.8, pulling the corner to (0.8, 0.8),
                // while (1, 0) only moves to (0.9, 0).
                double unrealmag = 1 + k1 * mag * mag + k2 * mag * mag * mag * mag;

                var vertex = new Vertex();

                vertex.X = (float)(p.X * unrealmag);
                vertex.Y = (float)(p.Y * unrealmag);
                vertex.Z = 0;
                // S and T are taken from the undeformed point, so the texture keeps an even spread
                // while positions move; with horizontalFlip set, x = -1 gives S = 0.
                if (horizontalFlip)
                {
                    vertex.S = (float)((p.X + 1.0) / 2.0);
                }
                else
                {
                    // Without a flip, S goes from 1 at x = -1 to 0 at x = +1. Because the grid
                    // reaches +1, S reaches 0.
                    vertex.S = (float)(1 - ((p.X + 1.0) / 2.0));
                }

                if (verticalFlip)
                {
                    vertex.T = (float)((p.Y + 1.0) / 2.0);
                }
                else
                {
                    // Without a flip, T goes from 1 at y = -1 to 0 at y = +1. Because the grid
                    // reaches +1, T reaches 0.
                    vertex.T = (float)(1 - ((p.Y + 1.0) / 2.0));
                }


                newGrid.Add(vertex);
            }

            return newGrid;
        }

        public static List<Vertex> DeformGrid(List<PointF> grid, double a, double b, double c, double d,
                                              bool horizontalFlip, bool verticalFlip)
        {
            var newGrid = new List<Vertex>();

            foreach (var p in grid)
            {
                double magSqrd = p.X * p.X + p.Y * p.Y;
                double mag = System.Math.Sqrt(magSqrd);
                // The factor 1 + a r^4 + b r^3 + c r^2 + d r mixes odd and even powers of r.
                // Example: only c = 0.25 at (1, 0) gives factor 1.25, moving the point to (1.25,
                // 0).
                double unrealmag = 1 + a * magSqrd * magSqrd + b * magSqrd * mag + c * magSqrd + d * mag;

                var vertex = new Vertex();

                vertex.X = (float)(p.X * unrealmag);
                vertex.Y = (float)(p.Y * unrealmag);
                vertex.Z = 0;
                if (horizontalFlip)
                {
                    vertex.S = (float)((p.X + 1.0) / 2.0);
                }
                else
                {
                    vertex.S = (float)(1 - ((p.X + 1.0) / 2.0));
                }

                if (verticalFlip)
                {
                    vertex.T = (float)((p.Y + 1.0) / 2.0);
                }
                else
                {
                    vertex.T = (float)(1 - ((p.Y + 1.0) / 2.0));
                }


                newGrid.Add(vertex);
            }

            return newGrid;
        }

        private static List<Vertex> DeformGrid(List<PointF> grid, double cx, double cy,
                                               double k1x, double k1y, double k2x, double k2y,
                                               double k3x, double k3y,
                                               double p1, double p2,
                                               bool horizontalFlip, bool verticalFlip)
        {
            var newGrid = new List<Vertex>();

            foreach (var p in grid)
            {
                double magSqrd = p.X * p.X + p.Y * p.Y;
                // Separate even polynomials in r^2, up to r^6, multiply x and y, so the two axes
                // can deform by different amounts. Example: k1y = 0.2 at (0, 1) gives y = 1.2,
                // while a point on the x axis keeps y = 0.
                double denominatorX = 1 + k1x * magSqrd + k2x * magSqrd * magSqrd + k3x * magSqrd * magSqrd * magSqrd;
                double denominatorY = 1 + k1y * magSqrd + k2y * magSqrd * magSqrd + k3y * magSqrd * magSqrd * magSqrd;

                var vertex = new Vertex();

                vertex.X = (float)(p.X * denominatorX);
                vertex.Y = (float)(p.Y * denominatorY);
                vertex.Z = 0;

                if (horizontalFlip)
                {
                    vertex.S = (float)((p.X + 1.0) / 2.0);
                }
                else
                {
                    vertex.S = (float)(1 - ((p.X + 1.0) / 2.0));
                }

                if (verticalFlip)
                {
                    vertex.T = (float)((p.Y + 1.0) / 2.0);
                }
                else
                {
                    vertex.T = (float)(1 - ((p.Y + 1.0) / 2.0));
                }

                newGrid.Add(vertex);
            }

            return newGrid;
        }

        /// <summary>
        /// Row-major grid of horizontal_segments * vertical_segments points from -1 in steps of
        /// 2/(segments - 1). The last row and column sit on +1.
        /// </summary>
        private static List<PointF> CreateUniformGrid(int horizontal_segments, int vertical_segments)
        {
            var grid = new List<PointF>();

            // Both counts are points per axis, so at least two are needed for a finite step.
            float w = 2.0f / (horizontal_segments - 1);
            float h = 2.0f / (vertical_segments - 1);

            for (int j = 0; j < vertical_segments; j++)
            {
                for (int i = 0; i < horizontal_segments; i++)
                {
                    // Column i varies fastest, giving index j * horizontal_segments + i for row j,
                    // column i.
                    grid.Add(new PointF(-1.0f + w * i, -1.0f + h * j));
                }

            }

            return grid;
        }


        private static List<Vertex> GenerateQuads(List<Vertex> grid, int horizontal_segments, int vertical_segments)
        {
            var final = new List<Vertex>();

            for (int j = 0; j < vertical_segments - 1; j++)
            {
                for (int i = 0; i < horizontal_segments - 1; i++)
                {
                    // Corners are emitted around each cell in the order (j, i), (j, i+1), (j+1,
                    // i+1), (j+1, i), and neighbouring quads get their own copies of shared grid
                    // points. A grid 4 points wide and 3 tall gives 3 * 2 = 6 quads and 24
                    // vertices.
                    var p = GetRowColumnVertex(grid, j, i, horizontal_segments);
                    var p1 = GetRowColumnVertex(grid, j, i + 1, horizontal_segments);
                    var p2 = GetRowColumnVertex(grid, j + 1, i + 1, horizontal_segments);
                    var p3 = GetRowColumnVertex(grid, j + 1, i, horizontal_segments);

                    final.Add(p);
                    final.Add(p1);
                    final.Add(p2);
                    final.Add(p3);
                }
            }

            return final;
        }

        private static Vertex GetRowColumnVertex(List<Vertex> points, int r, int c, int cols)
        {
            // This row-major lookup matches the grid order: row 2, column 1 with 5 columns reads
            // index 11.
            return points[r * cols + c];
        }
    }
}
