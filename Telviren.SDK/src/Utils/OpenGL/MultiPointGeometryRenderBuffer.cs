/*
 * Builds two GL point lists from every coordinate of a multi-point geometry and draws one of them.
 * The display buffer gets the COLOR colour or a per-point COLOR-AXIS colour, and the selection
 * buffer gets a single colour made from the layer and feature ids. Invalidate fills both only
 * while Invalid is set and then clears it, so later calls skip the rebuild until Invalid is set
 * again. When Proxy is true, points are converted into east-north-up offsets around the buffer's
 * Latitude, Longitude and Altitude; otherwise they are used as given. RenderInternal sets the
 * point-size uniforms and then draws the display buffer.
 */
using System.Drawing;
using System.Linq;
using Telviren.SDK.Data.Attributes;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Draws the points of a multi-point geometry (a point cloud) as GL points. A COLOR-AXIS
    /// attribute colours each point by its height, otherwise COLOR (white when empty) colours them
    /// all; POINT-SIZE-EXTENDED sets the point size range and damping of the shader.
    /// </summary>
    public class MultiPointGeometryRenderBuffer : GeometryRenderBuffer
    {
        /// <summary>
        /// Owned by this buffer: filled in Invalidate, drawn in RenderInternal, released in
        /// Dispose.
        /// </summary>
        private VertexBufferObject _pointVertexBuffer;
        private IMultiPoint _multiPoint;

        public MultiPointGeometryRenderBuffer(IGeometry geometry, IAttributesTable attributesTable, uint layerId, uint featureId)
            : base(attributesTable, layerId, featureId)
        {
            // A geometry that is not an IMultiPoint makes this cast throw InvalidCastException, so
            // the buffer is never created for it.
            _multiPoint = (IMultiPoint)geometry;
            _pointVertexBuffer = new VertexBufferObject();
        }

        /// <summary>
        /// The rebuild runs only while Invalid is set, but base.Invalidate is called on every call.
        /// </summary>
        public override void Invalidate()
        {
            if (Invalid)
            {
                var colorAxis = new AttributesTableToValueConverter<ColorAxis>(Attributes, "COLOR-AXIS");
                var color = new AttributesTableToValueConverter<Color>(Attributes, "COLOR").Value;
                // An empty Color is replaced by opaque white, so points always get a visible
                // default colour.
                color = color.IsEmpty ? Color.FromArgb(255, 255, 255, 255) : color;
                bool proxy = Proxy;
                // These receive the east, north and up results of each conversion and are
                // overwritten for every point.
                double x = 0, y = 0, alt = 0;

                // Colour is sticky between vertices, so this one glColor covers every point unless
                // the colour axis sets a new one per point.
                _pointVertexBuffer.glBegin(BeginMode.Points);
                _pointVertexBuffer.glColor(color);
                SelectionVertexBuffer.glBegin(BeginMode.Points);
                // Every selection vertex shares this id colour, so picking any point maps back to
                // this layer and feature.
                SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());

                // The coordinates of all points are flattened, so a point with several coordinates
                // adds several vertices.
                foreach (ICoordinate coordinate in _multiPoint.Points.SelectMany(p => p.Coordinates))
                {
                    // The same z feeds both the colour axis and the vertex, so a point's colour
                    // matches the height it is drawn at.
                    double z = CheckZ(coordinate.Z, Altitude);
                    if (colorAxis.Assigned)
                    {
                        _pointVertexBuffer.glColor(colorAxis.Value.GetValue(z));
                    }

                    if (proxy)
                    {
                        // Longitude and latitude become east, north and up around the position,
                        // drawn as (-east, up, north) like the other geometry buffers.
                        Transform.geographic2enu(Latitude, Longitude, Altitude, double.IsNaN(coordinate.Y) ? 0 : coordinate.Y,
                            double.IsNaN(coordinate.X) ? 0 : coordinate.X, z, 6378137, 298.257222101, ref x, ref y, ref alt);
                        // For example, a point 10 m east, 20 m north and 5 m above the position
                        // gives the vertex (-10, 5, 20).
                        _pointVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(alt), ToFloat(y));
                        SelectionVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(alt), ToFloat(y));
                    }
                    else
                    {
                        // Without proxy the axes are not swapped, and NaN X or Y values are passed
                        // on as they are.
                        _pointVertexBuffer.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(z));
                        SelectionVertexBuffer.glVertex3f(ToFloat(coordinate.X), ToFloat(coordinate.Y), ToFloat(z));
                    }
                }

                // Each primitive must be closed before its BufferData call uploads what was
                // collected.
                _pointVertexBuffer.glEnd();
                _pointVertexBuffer.BufferData();
                SelectionVertexBuffer.glEnd();
                SelectionVertexBuffer.BufferData();
                // Clearing the flag makes later Invalidate calls skip the rebuild.
                Invalid = false;
            }

            base.Invalidate();
        }

        protected override void RenderInternal()
        {
            // Read on every draw; when the attribute is missing or no shader is bound, the
            // uniforms keep whatever values were last set.
            var pointSize = new AttributesTableToValueConverter<PointSizeExtended>(Attributes, "POINT-SIZE-EXTENDED");
            if (pointSize.Assigned && CurrentShader != null)
            {
                CurrentShader.SetUniformFloat(LayerShaders.POINTSIZEMIN, pointSize.Value.PointMinSize);
                CurrentShader.SetUniformFloat(LayerShaders.POINTSIZEMAX, pointSize.Value.PointMaxSize);
                CurrentShader.SetUniformFloat(LayerShaders.DAMPTERM, pointSize.Value.Damping);
            }
            // Only the display buffer is drawn here; the selection buffer is not touched.
            _pointVertexBuffer.Draw();
        }

        public override void Dispose()
        {
            base.Dispose();
            _pointVertexBuffer.Dispose();
        }

        public override IGeometry Geometry
        {
            get { return _multiPoint; }
        }
    }
}
