/*
 * A serializable position and UV pair. Coord carries X, Y, Z, with the fourth component W set to 0
 * by the constructor.
 */
using OpenTK;
using System;

namespace Telviren.SDK.Utils.MeshGenerators
{
    [Serializable]
    public struct MeshVertex
    {
        public Vector4d Coord;

        public double U;
        public double V;

        public MeshVertex(double x, double y, double z, double u, double v)
        {
            this.Coord.X = x;
            this.Coord.Y = y;
            this.Coord.Z = z;
            this.Coord.W = 0;

            this.U = u;
            this.V = v;
        }
    }
}
