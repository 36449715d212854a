using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces.Signals;

using SharpKml.Dom;
using SharpKml.Engine;


public enum MeshFormat
{
    /// <summary>
    /// The explicit zero makes Asc the default value of MeshFormat.
    /// </summary>
    Asc = 0,
}
