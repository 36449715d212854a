/*
 * Turns a multi-polygon feature into a filled polygon buffer, an outline buffer of line loops and
 * a one-color copy in the shared selection buffer. Invalidate rebuilds all three only while
 * Invalid is set and always ends in the base Invalidate. RenderInternal draws the fill and then
 * the outline, and Dispose frees the base before the two local buffers. All polygons share one
 * begin/end pair per buffer and are kept apart by primitive restarts.
 */
using System.Drawing;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class MultiPolygonGeometryRenderBuffer : GeometryRenderBuffer
    {
        private IMultiPolygon _multiPolygon;
        private VertexBufferObject _polygonBufferObject;
        private VertexBufferObject _lineBufferObject;

        public MultiPolygonGeometryRenderBuffer(IGeometry geometry, IAttributesTable attributesTable, uint layerId, uint featureId)
            : base(attributesTable, layerId, featureId)
        {
            // Throws InvalidCastException unless the geometry is an IMultiPolygon.
            _multiPolygon = (IMultiPolygon)geometry;
            _polygonBufferObject = new VertexBufferObject();
            _lineBufferObject = new VertexBufferObject();

            _polygonBufferObject.CollapseCommonVertices(true);
            _lineBufferObject.CollapseCommonVertices(true);
        }

        public override void Invalidate()
        {
            if (Invalid)
            {
                Color polylineColor = new AttributesTableToValueConverter<Color>(Attributes, "COLOR").Value;
                Color polygonColor = new AttributesTableToValueConverter<Color>(Attributes, "INNER-COLOR").Value;

                bool proxy = Proxy;

                double zValue = 0;
                double x = 0, y = 0, z = 0;
                // The first polygon opens the primitives and sets the colors once; each later
                // polygon restarts the primitive instead, so consecutive polygons are not joined
                // into one shape.
                bool firstRun = true;
                foreach (IPolygon polygon in _multiPolygon.Polygons)
                {
                    if (firstRun)
                    {
                        _polygonBufferObject.glBegin(BeginMode.Polygon);
                        _lineBufferObject.glBegin(BeginMode.LineLoop);

                        SelectionVertexBuffer.glBegin(BeginMode.Polygon);
                        SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());

                        // An empty COLOR falls back to opaque white and an empty INNER-COLOR to
                        // the outline color; with neither set, fill and outline are both white.
                        polylineColor = polylineColor.IsEmpty ? Color.FromArgb(255, 255, 255, 255) : polylineColor;
                        polygonColor = polygonColor.IsEmpty ? polylineColor : polygonColor;

                        _polygonBufferObject.glColor(polygonColor);
                        _lineBufferObject.glColor(polylineColor);
                        firstRun = false;
                    }
                    else
                    {
                        _polygonBufferObject.RestartPrimitive();
                        _lineBufferObject.RestartPrimitive();
                        SelectionVertexBuffer.RestartPrimitive();
                    }

                    foreach (ICoordinate coordinate in polygon.Coordinates)
                    {
                        // CheckZ receives the coordinate's Z and the reference Altitude, and its
                        // result feeds both branches below.
                        zValue = CheckZ(coordinate.Z, Altitude);

                        if (proxy)
                        {
                            // A NaN Y or X becomes 0 before the transform against the Latitude,
                            // Longitude and Altitude reference. The output is stored as (-x, z,
                            // y), so x=10, y=5, z=2 gives the vertex (-10, 2, 5) in all three
                            // buffers.
                            Transform.geographic2enu(Latitude, Longitude, Altitude, double.IsNaN(coordinate.Y)
                                                    ? 0
                                                    : coordinate.Y, double.IsNaN(coordinate.X) ? 0 : coordinate.X, zValue, 6378137, 298.257222101, ref x, ref y, ref z);
                            _lineBufferObject.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                            _polygonBufferObject.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                            SelectionVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                        }
                        else
                        {
                            _polygonBufferObject.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(zValue));
                            _lineBufferObject.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(zValue));
                            SelectionVertexBuffer.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(zValue));
                        }
                    }
                }

                // These closing and upload calls run even when there are no polygons, in which
                // case no glBegin was issued.
                _polygonBufferObject.glEnd();
                _lineBufferObject.glEnd();

                SelectionVertexBuffer.glEnd();

                _polygonBufferObject.BufferData();
                _lineBufferObject.BufferData();

                SelectionVertexBuffer.BufferData();
                // Cleared only after every upload, so an exception above leaves the rebuild
                // pending for the next call.
                Invalid = false;
            }

            base.Invalidate();
        }

        protected override void RenderInternal()
        {
            _polygonBufferObject.Draw();
            _lineBufferObject.Draw();
        }

        public override void Dispose()
        {
            base.Dispose();
            _polygonBufferObject.Dispose();
            _lineBufferObject.Dispose();
        }

        public override IGeometry Geometry
        {
            get { return _multiPolygon; }
        }
    }
}
