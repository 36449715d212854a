/*
 * Builds and draws a point feature as a single-colored GL point buffer, plus matching vertices in
 * the shared selection buffer. Invalidate fills both only while Invalid is set, using the COLOR
 * attribute or opaque white when it is empty, and always ends in the base Invalidate.
 * RenderInternal draws with point smoothing switched on just for this draw.
 */
using System.Drawing;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class PointGeometryRenderBuffer : GeometryRenderBuffer
    {
        private VertexBufferObject _pointVertexBuffer;
        private IPoint _point; 
         
        public PointGeometryRenderBuffer(IGeometry geometry, IAttributesTable attributesTable, uint layerId, uint featureId)
            : base(attributesTable, layerId, featureId)
        {
            _point = (IPoint)geometry;
            _pointVertexBuffer = new VertexBufferObject();
            _pointVertexBuffer.CollapseCommonVertices(true);
        }
         
        public override void Invalidate()
        {
            if (Invalid)
            {
                var color = new AttributesTableToValueConverter<Color>(Attributes, "COLOR").Value;

                double z = 0;
                double x = 0, y = 0, alt = 0;
                bool proxy = Proxy;

                _pointVertexBuffer.glBegin(BeginMode.Points);

                SelectionVertexBuffer.glBegin(BeginMode.Points);
                SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());

                color = color.IsEmpty ? Color.FromArgb(255, 255, 255, 255) : color;
                _pointVertexBuffer.glColor(color);

                // Every coordinate of the point becomes one vertex in both buffers, all in the
                // single color set above.
                foreach (ICoordinate coordinate in _point.Coordinates)
                {
                    z = CheckZ(coordinate.Z, Altitude);

                    if (proxy)
                    {
                        // As in the polygon buffers, a NaN X or Y becomes 0 and the result is
                        // stored as (-x, alt, y); for example x=3, y=4, alt=1 gives (-3, 1, 4).
                        Transform.geographic2enu(Latitude, Longitude, Altitude, double.IsNaN(coordinate.Y)
                                                ? 0
                                                : coordinate.Y, double.IsNaN(coordinate.X) ? 0 : coordinate.X, z, 6378137, 298.257222101, ref x, ref y, ref alt);
                        _pointVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(alt), ToFloat(y));
                        SelectionVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(alt), ToFloat(y));
                    }
                    else
                    {
                        _pointVertexBuffer.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(z));
                        SelectionVertexBuffer.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(z));
                    }
                }

                _pointVertexBuffer.glEnd();
                _pointVertexBuffer.BufferData();

                SelectionVertexBuffer.glEnd();
                SelectionVertexBuffer.BufferData();
                // Cleared only after both buffers are uploaded, so later Invalidate calls skip the
                // rebuild until something sets Invalid again.
                Invalid = false;
            }

            base.Invalidate();
        }
         
        protected override void RenderInternal()
        {
            GL.Enable(EnableCap.PointSmooth);
            _pointVertexBuffer.Draw();
            // Smoothing is turned off again right after the draw so that it does not carry over to
            // whatever is drawn next.
            GL.Disable(EnableCap.PointSmooth);
        }

        public override void Dispose()
        {
            base.Dispose(); 
            _pointVertexBuffer.Dispose();
        } 

        public override IGeometry Geometry
        {
            get { return _point; }
        }
    } 
}
