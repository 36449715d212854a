/*
 * Render buffer for a single geometry plus a settable attributes table, placed and proxied like
 * the other buffers.
 */
namespace Telviren.SDK.Utils.OpenGL
{
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Geometries;

    public interface IGeometryRenderBuffer : IRenderBuffer, IHaveLatitudeLongitudeAltitudeYawPitchRoll, IHaveProxy
    {
        IGeometry Geometry { get; }
        IAttributesTable Attributes { get; set; }
    }
}
