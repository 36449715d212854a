/*
 * Converts a flat quad list into 2D yaw/pitch degrees laid out on an equirectangular plane. The
 * input holds four vertices per quad in TL, TR, BR, BL order. Each corner becomes yaw in X and
 * pitch in Y, with Z set to 0 and UVs kept. Edges that jump across the ±180 seam are first shifted
 * by 360. Each quad is then emitted two or three times at X offsets of ±360, so the output also
 * covers the wrapped-around range. The output is again a flat list of four vertices per quad.
 */
using OpenTK;
using System.Collections.Generic;

namespace Telviren.SDK.Utils.MeshGenerators
{
    public class MeshTransformer
    {
        /// <summary>
        /// Each input quad yields 2 or 3 output quads, so the result has 8 or 12 vertices for every
        /// 4 read.
        /// </summary>
        public static List<MeshVertex> ToEquirectangular(List<MeshVertex> list, double yawOffset, double pitchOffset)
        {
            List<MyQuad> quads = ToQuads(list);
            List<MeshVertex> res = new List<MeshVertex>();

            foreach(MyQuad q in quads)
            {
                List<MyQuad> equirectangularQuads = ToEquiRectangularQuad(q, yawOffset, pitchOffset);
                foreach(MyQuad mq in equirectangularQuads)
                {
                    res.AddRange(mq.GetVertices());
                }
            }
            
            return res;
        }

        private static List<MyQuad> ToQuads(List<MeshVertex> list)
        {
            List<MyQuad> quads = new List<MyQuad>();
            // Integer division drops 1 to 3 trailing vertices that do not complete a quad.
            int num_quads = list.Count / 4;

            for(int q = 0; q < num_quads; q++)
            {
                MyQuad mq = new MyQuad();
                mq.TopLeft = list[q * 4];
                mq.TopRight = list[q * 4 + 1];
                mq.BottomRight = list[q * 4 + 2];
                mq.BottomLeft = list[q * 4 + 3];

                quads.Add(mq);
            }

            return quads;
        }

        /// <summary>
        /// Shifts all four corners horizontally by the same amount, which keeps the quad's shape.
        /// </summary>
        private static MyQuad TransposeQuad(double transpose, MyQuad q)
        {
            MyQuad res = new MyQuad()
            {
                TopLeft = TransposeVertex(transpose, q.TopLeft),
                TopRight = TransposeVertex(transpose, q.TopRight),
                BottomRight = TransposeVertex(transpose, q.BottomRight),
                BottomLeft = TransposeVertex(transpose, q.BottomLeft)
            };
            return res;
        }

        private static MeshVertex TransposeVertex(double transpose, MeshVertex mv)
        {
            // Only X moves. Y, Z and UV are kept, and W becomes 0 through the constructor.
            return new MeshVertex(mv.Coord.X + transpose, mv.Coord.Y, mv.Coord.Z, mv.U, mv.V);
        }

        /// <summary>
        /// x, z directions consume the same 360 degree space
        /// y direction consume 180 degrees when M_PI (pi) is used
        /// https://www.mathworks.com/help/vision/ref/undistortedimagefromequirectangularimage.html
        /// http://www.navipedia.net/index.php/Spherical_Coordinates
        /// </summary>
        /// <param name="quad"></param>
        /// <param name="yawOffset"></param>
        /// <param name="pitchOffset"></param>
        /// <returns></returns>
        private static List<MyQuad> ToEquiRectangularQuad(MyQuad quad, double yawOffset, double pitchOffset)
        {
            // y and z are switched in canonical sphere compared to opengl meshes
            List<MyQuad> quads = new List<MyQuad>();

            // All four corners use the same offsets, so the quad's shape in yaw/pitch follows from
            // its shape on the sphere.
            MyQuad quadT = new MyQuad();
            quadT.TopLeft = TransformVertex(quad.TopLeft, yawOffset, pitchOffset, false, false);
            quadT.TopRight = TransformVertex(quad.TopRight, yawOffset, pitchOffset, false, false);
            quadT.BottomRight = TransformVertex(quad.BottomRight, yawOffset, pitchOffset, false, false);
            quadT.BottomLeft = TransformVertex(quad.BottomLeft, yawOffset, pitchOffset, false, false);

            // A left edge whose top and bottom yaw differ by more than 180 crosses the seam, so
            // the smaller end is moved up by 360. For example, TL 179 and BL -179 differ by 358,
            // so BL becomes 181.
            if(System.Math.Abs(quadT.TopLeft.Coord.X - quadT.BottomLeft.Coord.X) > 180)
            {
                if(quadT.TopLeft.Coord.X > quadT.BottomLeft.Coord.X)
                {
                    quadT.BottomLeft = TransposeVertex(360, quadT.BottomLeft);
                }
                else
                {
                    quadT.TopLeft = TransposeVertex(360, quadT.TopLeft);
                }
            }

            // The right edge gets the same treatment as the left edge.
            if (System.Math.Abs(quadT.TopRight.Coord.X - quadT.BottomRight.Coord.X) > 180)
            {
                if (quadT.TopRight.Coord.X > quadT.BottomRight.Coord.X)
                {
                    quadT.BottomRight = TransposeVertex(360, quadT.BottomRight);
                }
                else
                {
                    quadT.TopRight = TransposeVertex(360, quadT.TopRight);
                }
            }

            // Once the vertical edges are aligned, a top or bottom edge wider than 180 means the
            // quad wraps horizontally. It is split into two copies, each with one side moved by
            // 360 toward the other.
            if (quadT.YawOverflowDetected())
            {
                // Example: TL 170, TR -170. res1 moves the left corners to -190 next to the right
                // corners at -170. res2 moves the right corners to 190 next to the left corners at
                // 170.
                if (quadT.HorizontalFlipped())
                {
                    // Operation 1
                    MyQuad res1 = new MyQuad();
                    res1.TopLeft = TransposeVertex(-360, quadT.TopLeft);
                    res1.BottomLeft = TransposeVertex(-360, quadT.BottomLeft);
                    res1.TopRight = quadT.TopRight;
                    res1.BottomRight = quadT.BottomRight;

                    // Opertaion 2
                    MyQuad res2 = new MyQuad();
                    res2.BottomLeft = quadT.BottomLeft;
                    res2.TopLeft = quadT.TopLeft;
                    res2.TopRight = TransposeVertex(360, quadT.TopRight);
                    res2.BottomRight = TransposeVertex(360, quadT.BottomRight);

                    quads.Add(res1);
                    quads.Add(res2);
                }
                else
                {
                    // Example: TL -170, TR 170. res1 moves the right corners to -190, and res2
                    // moves the left corners to 190.
                    MyQuad res1 = new MyQuad();
                    res1.TopLeft = quadT.TopLeft;
                    res1.BottomLeft = quadT.BottomLeft;
                    res1.TopRight = TransposeVertex(-360, quadT.TopRight);
                    res1.BottomRight = TransposeVertex(-360, quadT.BottomRight);

                    MyQuad res2 = new MyQuad();
                    res2.BottomLeft = TransposeVertex(360, quadT.BottomLeft);
                    res2.TopLeft = TransposeVertex(360, quadT.TopLeft);
                    res2.TopRight = quadT.TopRight;
                    res2.BottomRight = quadT.BottomRight;

                    quads.Add(res1);
                    quads.Add(res2);
                }
                
            }
            else if (quadT.ContainsX(180))
            {
                quads.Add(TransposeQuad(-360, quadT));

                quads.Add(quadT);            
            }
            else if(quadT.ContainsX(-180))
            {
                quads.Add(TransposeQuad(360, quadT));

                quads.Add(quadT);
            }
            else if(quadT.XLargerThan(180))
            {
                quads.Add(TransposeQuad(-360, quadT));

                quads.Add(quadT);
            }
            else if (quadT.XSmallerThan(-180))
            {
                quads.Add(TransposeQuad(+360, quadT));

                quads.Add(quadT);
            }
            else
            {
                quads.Add(quadT);
                quads.Add(TransposeQuad(360, quadT));
                quads.Add(TransposeQuad(-360, quadT));
            }

            return quads;           
        }

        /// <summary>
        /// The yaw term from Atan2 lies in (-180, 180], so yaw falls within 180 of yawOffset.
        /// Example: the point (0, 0, 1) gives Atan2 90 and a yaw of yawOffset-90. Pitch is the
        /// elevation above the XZ plane, in [-90, 90] plus pitchOffset; the point (1, 1, 0) gives
        /// 45.
        /// </summary>
        private static MeshVertex TransformVertex(MeshVertex mv, double yawOffset, double pitchOffset, bool forcePositiveYaw, bool forceNegativeYaw)
        {
            MeshVertex transformed = new MeshVertex();
            transformed.U = mv.U;
            transformed.V = mv.V;

            // yaw in 4pi space
            double yaw = yawOffset - System.Math.Atan2(mv.Coord.Z, mv.Coord.X) * 180 / System.Math.PI; 
            
            // pitch in 2pi space
            double xzProjected = System.Math.Sqrt(mv.Coord.X * mv.Coord.X + mv.Coord.Z * mv.Coord.Z);
            double pitch = pitchOffset + System.Math.Atan2(mv.Coord.Y,
                                  xzProjected) * 180 / System.Math.PI;

            transformed.Coord.X = yaw;
            transformed.Coord.Y = pitch;
            transformed.Coord.Z = 0.0; // keep at 2D

            return transformed;
        }

        /// <summary>
        /// Holds four corners by value. After transformation, X holds yaw and Y holds pitch, both
        /// in degrees.
        /// </summary>
        private class MyQuad
        {
            public MeshVertex TopLeft { get; set; }
            public MeshVertex TopRight { get; set; }
            public MeshVertex BottomLeft { get; set; }
            public MeshVertex BottomRight { get; set; }

            /// <summary>
            /// Returns the same TL, TR, BR, BL order that ToQuads reads, so the output can be split
            /// back into quads.
            /// </summary>
            public List<MeshVertex> GetVertices()
            {
                return new List<MeshVertex>()
                {
                    this.TopLeft,
                    this.TopRight,
                    this.BottomRight,
                    this.BottomLeft
                };
            }

            public bool PointInQuad(double x, double y)
            {
                return this.TopLeft.Coord.X < x && this.BottomRight.Coord.X > x &&
                       this.TopLeft.Coord.Y < y && this.BottomRight.Coord.Y < y;
            }

            /// <summary>
            /// True when either the top or the bottom edge spans more than 180 degrees of yaw.
            /// </summary>
            public bool YawOverflowDetected()
            {
                double topRightX = this.TopRight.Coord.X;
                double topLeftX = this.TopLeft.Coord.X;
                double topLeftY = this.TopLeft.Coord.Y;
                double bottomLeftY = this.BottomLeft.Coord.Y;

                return (System.Math.Abs(this.TopLeft.Coord.X - this.TopRight.Coord.X) > 180 ||
                        System.Math.Abs(this.BottomLeft.Coord.X - this.BottomRight.Coord.X) > 180);
            }

            /// <summary>
            /// Checks only the top corners for pitch above 90.
            /// </summary>
            public bool PitchOverflowDetected()
            {
return (this.TopLeft.Coord.Y > 90 || this.TopRight.Coord.Y > 90);
            }

            /// <summary>
            /// Which end counts as left is decided from the top edge's order and applied to the
            /// bottom edge as well. Both bounds are inclusive.
            /// </summary>
            public bool ContainsX(double x)
            {
                if (this.TopRight.Coord.X > this.TopLeft.Coord.X)
                {
                    return (x >= this.TopLeft.Coord.X && x <= this.TopRight.Coord.X) ||
                           (x >= this.BottomLeft.Coord.X && x <= this.BottomRight.Coord.X);
                }
                else
                {
                    return (x >= this.TopRight.Coord.X && x <= this.TopLeft.Coord.X) ||
                           (x >= this.BottomRight.Coord.X && x <= this.BottomLeft.Coord.X);
                }
            }

            /// <summary>
            /// Compares the right end of the top edge, chosen by the top edge's order.
            /// </summary>
            public bool XLargerThan(double x)
            {
                if (this.TopRight.Coord.X > this.TopLeft.Coord.X)
                {
                    return (this.TopRight.Coord.X > x);
                }
                else
                {
                    return (this.TopLeft.Coord.X > x);
                }
            }

            /// <summary>
            /// Compares the left end of the top edge, chosen by the top edge's order.
            /// </summary>
            public bool XSmallerThan(double x)
            {
                if (this.TopRight.Coord.X > this.TopLeft.Coord.X)
                {
                    return (this.TopLeft.Coord.X < x);
                }
                else
                {
                    return (this.TopRight.Coord.X < x);
                }
            }

            public bool HorizontalFlipped()
            {
                return (this.TopLeft.Coord.X > this.TopRight.Coord.X);
            }

            /// <summary>
            /// True when both the top and the bottom edge run left to right or have zero width.
            /// </summary>
            public bool IsValid()
            {
                return (this.TopLeft.Coord.X <= this.TopRight.Coord.X &&
                 this.BottomLeft.Coord.X <= this.BottomRight.Coord.X);
            }
        }

    }
}
