/*
 * Renders a single polygon feature as a filled polygon, an outline line loop over the same
 * vertices, and a one-color copy in the shared selection buffer. Invalidate rebuilds all three
 * only while Invalid is set and always finishes with the base Invalidate. RenderInternal then
 * draws the fill followed by the outline, and Dispose frees the base resources before the two
 * local buffers.
 */
using System.Drawing;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class PolygonGeometryRenderBuffer : GeometryRenderBuffer
    { 
        private IPolygon _polygon;
        private VertexBufferObject _polygonBufferObject;
        private VertexBufferObject _lineBufferObject; 

        public PolygonGeometryRenderBuffer(IGeometry geometry, IAttributesTable attributesTable, uint layerId, uint featureId)
            : base(attributesTable, layerId, featureId)
        {
            // Throws InvalidCastException for any geometry that is not an IPolygon.
            _polygon = (IPolygon)geometry;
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

                // Each buffer gets its color once, right after its begin call, so every vertex
                // that follows shares that color.
                SelectionVertexBuffer.glBegin(BeginMode.Polygon);
                SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());

                _polygonBufferObject.glBegin(BeginMode.Polygon);
                _lineBufferObject.glBegin(BeginMode.LineLoop);

                // An empty COLOR becomes opaque white and an empty INNER-COLOR takes the outline
                // color, so a feature with only COLOR set to red gets a red fill and a red
                // outline.
                polylineColor = polylineColor.IsEmpty ? Color.FromArgb(255, 255, 255, 255) : polylineColor;
                polygonColor = polygonColor.IsEmpty ? polylineColor : polygonColor;

                _polygonBufferObject.glColor(polygonColor);
                _lineBufferObject.glColor(polylineColor);

                foreach (ICoordinate coordinate in _polygon.Coordinates)
                {
                    zValue = CheckZ(coordinate.Z, Altitude);
                    if (proxy)
                    {
                        // A NaN X or Y is replaced by 0 before the transform against the Latitude,
                        // Longitude and Altitude reference. The output is written as (-x, z, y),
                        // so x=10, y=5, z=2 becomes (-10, 2, 5).
                        Transform.geographic2enu(Latitude, Longitude, Altitude, double.IsNaN(coordinate.Y)
                                                ? 0
                                                : coordinate.Y, double.IsNaN(coordinate.X) ? 0 : coordinate.X, zValue, 6378137, 298.257222101, ref x, ref y, ref z);
                        _lineBufferObject.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                        _polygonBufferObject.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                        SelectionVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                    }
                    else
                    {
                        // Without Proxy the coordinate's X and Y are used directly, with the
                        // checked Z as the third component.
                        _polygonBufferObject.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(zValue));
                        _lineBufferObject.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(zValue));
                        SelectionVertexBuffer.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(zValue));
                    }
                }

                _polygonBufferObject.glEnd();
                _lineBufferObject.glEnd();

                SelectionVertexBuffer.glEnd();

                _polygonBufferObject.BufferData();
                _lineBufferObject.BufferData();

                SelectionVertexBuffer.BufferData();
                // Reset only after all uploads, so an exception during the rebuild leaves Invalid
                // set and the next Invalidate tries again.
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
            get { return _polygon; }
        }
    }
}
