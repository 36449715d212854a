using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Four-cornered piece of a mesh.
    /// </summary>
    public interface IQuad
    {
        List<IVertex> Vertices { get; set; }

        /// <summary>
        /// Moves every vertex by the given offset.
        /// </summary>
        void Transpose(float x, float y, float z);

        /// <summary>
        /// True for four vertices in the order the mesh draws them.
        /// </summary>
        bool IsValid();
    }
}
