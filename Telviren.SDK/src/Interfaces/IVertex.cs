namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Vertex of a mesh: a position and its texture coordinates.
    /// </summary>
    public interface IVertex
    {
        float X { get; set; }
        float Y { get; set; }
        float Z { get; set; }

        /// <summary>
        /// Horizontal texture coordinate.
        /// </summary>
        float S { get; set; }

        /// <summary>
        /// Vertical texture coordinate.
        /// </summary>
        float T { get; set; }

        /// <summary>
        /// Moves the position by the given offset.
        /// </summary>
        void Transpose(float x, float y, float z);
    }
}
