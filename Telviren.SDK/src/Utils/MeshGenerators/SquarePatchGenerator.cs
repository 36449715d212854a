/*
 * Builds a curved mesh patch as a flat list of quad corners. Generate runs a fixed pipeline: a
 * row-major grid of points spanning -1..1 on each axis, then a radial polynomial that moves each
 * point while its texture coordinates stay tied to the undeformed position. The points are then
 * placed on a sphere by scaling grid coordinates to half the field-of-view angles, and rotated by
 * roll, yaw and pitch. GenerateQuads relies on every stage keeping the same point order and count,
 * since it indexes cells by row and column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;

using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Utils.MeshGenerators
{
    public class SquarePatchGenerator
    {
        /// <summary>
        /// Returns 4 * (horizontal_segments - 1) * (vertical_segments - 1) vertices, because the
        /// segment counts are points per axis: 3 by 3 gives four quads and 16 vertices. Angles are
        /// in degrees.
        /// </summary>
        public static List<Vertex> Generate(double sphereRadius, double sphereDistance, 
                                            int horizontal_segments, int vertical_segments,
                                            double yaw, double pitch, double roll,
                                            double horizontal_fov, double vertical_fov,
                                            double k1, double k2,
                                            bool horizontalFlip, bool verticalFlip)
        {
            var uniformGrid = CreateUniformGrid(horizontal_segments, vertical_segments);
            // Only k1 and k2 reach the deformation here; the flip flags choose which way S and T
            // run.
            var deformedGrid = DeformGrid(uniformGrid, k1, k2, horizontalFlip, verticalFlip);

            var sphere = MapToSphere(deformedGrid, sphereRadius, yaw, pitch, roll, horizontal_fov, vertical_fov);
            // The same segment counts must be passed again so that the row length used for
            // indexing matches the grid.
            var quadSphere = GenerateQuads(sphere, horizontal_segments, vertical_segments);
            
            return quadSphere;
        }

        private static List<Vertex> MapToSphere(List<Vertex> grid, double sphereRadius, 
                                                double yaw, double pitch, double roll, 
                                                double horizontal_fov, double vertical_fov)
        {
            var result = new List<Vertex>();

            // Half the field of view in degrees: a grid coordinate of ±1 maps to ±half the FOV, so
            // 90 degrees across puts the right edge at 45 degrees.
            double screenWidth = horizontal_fov / 2.0;
            double screenHeight = vertical_fov / 2.0;

            foreach (var p in grid)
            {
                double _pX = screenWidth * p.X;
                double _pY = screenHeight * p.Y;
                // Deformed points can lie outside -1..1, so the angle can exceed half the FOV.
                // With k1 = 0.1, the corner coordinate 1 becomes 1.2 and, at 90 degrees across,
                // lands at 54 degrees.
                double pX = (_pX * System.Math.PI) / 180;
                double pY = (_pY * System.Math.PI) / 180;

                var vertex = new Vertex();
                // pX acts as longitude and pY as latitude on a sphere of radius sphereRadius. Grid
                // point (0, 0) lands on (0, 0, sphereRadius), so the patch is centred on +Z before
                // rotation, and the rotations below keep each vertex at that distance from the
                // origin.
                vertex.X = (float)(sphereRadius * System.Math.Sin(pX) * System.Math.Cos(pY));
                vertex.Y = (float)(sphereRadius * System.Math.Sin(pY));
                vertex.Z = (float)(sphereRadius * System.Math.Cos(pX) * System.Math.Cos(pY));

                vertex.S = p.S;
                vertex.T = p.T;

                result.Add(vertex);
            }

            // Roll comes first, about Z, the axis through the patch centre, so it spins the patch
            // in place. The order roll, yaw, pitch matters because rotations do not commute.
            double _roll = (roll * System.Math.PI) / 180;
            {
                Matrix4d rot = Matrix4d.CreateRotationZ(_roll);
                for (int i = 0; i < result.Count; i++)
                {
                    var vertex = result[i];
                    // W = 0 marks a direction, so the transform applies only the rotation part of
                    // the matrix.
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
                // Under OpenTK's row-vector convention, (1, 0, 0) rotated by CreateRotationY(_yaw)
                // is (cos yaw, 0, -sin yaw). Pitch therefore tilts the patch about the X axis as
                // it stands after the yaw, raising or lowering it without changing its heading.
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
                // The radial scale factor 1 + k1 r^2 + k2 r^4 is applied to both coordinates, so
                // points move along their radius. Example: k1 = 0.1, k2 = 0 at (1, 1) gives r^2 =
                // 2 and factor 1.2, so the result is (1.2, 1.2). The centre (0, 0) never moves.
                double unrealmag = 1 + k1 * mag * mag + k2 * mag * mag * mag * mag;

                var vertex = new Vertex();

                vertex.X = (float)(p.X * unrealmag);
                vertex.Y = (float)(p.Y * unrealmag);
                vertex.Z = 0;
                // S and T come from the undeformed point, so the texture stays spread evenly over
                // the grid while positions warp. With horizontalFlip set, S runs from 0 to 1 as x
                // goes from -1 to 1; without it, x = -1 gives S = 1.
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

        public static List<Vertex> DeformGrid(List<PointF> grid, double a, double b, double c, double d, 
                                              bool horizontalFlip, bool verticalFlip)
        {
            var newGrid = new List<Vertex>();

            foreach (var p in grid)
            {
                double magSqrd = p.X * p.X + p.Y * p.Y;
                double mag = System.Math.Sqrt(magSqrd);
                // The scale factor 1 + a r^4 + b r^3 + c r^2 + d r includes odd powers of r.
                // Example: only d = 0.5 at (0.6, 0.8) gives r = 1 and factor 1.5, so the point
                // moves to (0.9, 1.2).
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
                // Each axis has its own even polynomial in r^2, up to r^6, and the result
                // multiplies that coordinate. Example: k1x = 0.1 at (1, 0) gives r^2 = 1, so x
                // becomes 1.1, while y stays 0 whatever the Y coefficients are.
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
        /// Returns horizontal_segments * vertical_segments points in row-major order (row j, column
        /// i), starting at -1 with step 2/(segments-1). The top and right edges reach +1: with 4
        /// segments the coordinates are -1, -1/3, 1/3, 1. With zero segments the loops never run
        /// and the list is empty.
        /// </summary>
        private static List<PointF> CreateUniformGrid(int horizontal_segments, int vertical_segments)
        {
            var grid = new List<PointF>();

            // Both counts are points per axis, and at least two are needed for a finite step; with
            // one point, the float division yields infinity instead of throwing.
            float w = 2.0f / (horizontal_segments - 1);
            float h = 2.0f / (vertical_segments - 1);

            for (int j = 0; j < vertical_segments; j++)
            {
                for (int i = 0; i < horizontal_segments; i++)
                {
                    // i runs fastest, so point (row j, column i) sits at index j *
                    // horizontal_segments + i, the layout GetRowColumnVertex reads.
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
                    // Corners go (j, i), (j, i+1), (j+1, i+1), (j+1, i), walking around the cell.
                    // Each interior grid point is copied into four quads rather than shared by
                    // index.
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
            // This is a row-major lookup: row 1, column 2 with 4 columns reads index 6.
            return points[r * cols + c];
        }
    }
}
