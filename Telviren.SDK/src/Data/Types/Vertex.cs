using System;
using System.Xml.Serialization;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Mesh vertex: position X, Y, Z and texture coordinates S, T, written to XML as attributes.
    /// </summary>
    [Serializable]
    public class Vertex : IVertex
    {
        [XmlAttribute]
        public float X { get; set; }

        [XmlAttribute]
        public float Y { get; set; }

        [XmlAttribute]
        public float Z { get; set; }

        [XmlAttribute]
        public float S { get; set; }

        [XmlAttribute]
        public float T { get; set; }

        public Vertex()
        {
        }

        public Vertex(float x, float y, float z, float s, float t)
        {
            X = x;
            Y = y;
            Z = z;
            S = s;
            T = t;
        }

        /// <summary>
        /// Moves the position by the given offset; the texture coordinates stay.
        /// </summary>
        public void Transpose(float x, float y, float z)
        {
            X += x;
            Y += y;
            Z += z;
        }
    }
}
