/*
 * A quad of vertices that can be shifted together and checked for shape.
 */
using Telviren.SDK.Interfaces;
using System.Collections.Generic;

namespace Telviren.SDK.Data.Types
{
    public class Quad : IQuad
    {
        public List<IVertex> Vertices { get; set; }

        public Quad()
        {
            Vertices = new List<IVertex>();
        }

        public void Transpose(float x, float y, float z)
        {
            foreach (var iVertex in Vertices)
            { 
                iVertex.Transpose(x, y, z);
            }
        }


        /// <summary>
        /// True only for exactly four vertices where vertex 0 is not right of vertex 1 and vertex 3
        /// is not right of vertex 2. Y is not checked.
        /// </summary>
        public bool IsValid()
        {
            return Vertices != null && 
                Vertices.Count == 4 && 
                Vertices[0].X <= Vertices[1].X && 
                Vertices[3].X <= Vertices[2].X;
        }

    }
}
