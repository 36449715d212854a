/*
 * Builds vertex data for a multi-line-string feature, writing the same segments into two buffers:
 * its own colored buffer for drawing, and the inherited selection buffer in a color from
 * LayerAndFeatureIdToColors. The rebuild runs only while Invalid is set and clears it afterwards.
 * In proxy mode each coordinate becomes an offset from the buffer's Latitude, Longitude and
 * Altitude through geographic2enu; otherwise X, Y and altitude are used directly.
 */
using System.Drawing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Math.Gis;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class MultiLineStringGeometryRenderBuffer : GeometryRenderBuffer
    {
        private IMultiLineString _multiLineString;
        private VertexBufferObject _multiLineBufferObject;

        public MultiLineStringGeometryRenderBuffer(IGeometry geometry, IAttributesTable attributesTable, uint layerId,
            uint featureId) : base(attributesTable, layerId, featureId)
        {
            _multiLineString = (IMultiLineString) geometry;
            _multiLineBufferObject = new VertexBufferObject();
            _multiLineBufferObject.CollapseCommonVertices(true);
        }

        public override void Invalidate()
        {
            if (Invalid)
            {
                // x, z and up receive the geographic2enu results and are reused for every vertex.
                double up, alt, z, x;
                up = alt = z = x = 0;
                // Opaque white is used unless the COLOR attribute converts to a color.
                var rColor = Color.FromArgb(255, Color.White);
                var colorConverter = new AttributesTableToValueConverter<Color>(Attributes, "COLOR");
                if (colorConverter.Assigned)
                    rColor = colorConverter.Value;

                // Proxy is read once, so every vertex in this rebuild uses the same mode.
                var proxy = Proxy;
                // Every part is written as separate line segments, so the end of one part is not
                // joined to the start of the next.
                _multiLineBufferObject.glBegin(BeginMode.Lines);
                _multiLineBufferObject.glColor(rColor);

                SelectionVertexBuffer.glBegin(BeginMode.Lines);
                SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());
                foreach (var part in _multiLineString.Geometries)
                {
                // Copied to an array so the first and last index can be checked.
                var coordinates = System.Linq.Enumerable.ToArray(part.Coordinates);
                for (var j = 0; j < coordinates.Length; j++)
                {
                var point = coordinates[j];
                // Inner points are sent twice and end points once, which BeginMode.Lines turns
                // into consecutive segments: A, B, C, D gives repeats 1, 2, 2, 1, so A B B C C D
                // yields AB, BC and CD. A part with one coordinate emits nothing.
                var repeat = coordinates.Length < 2 ? 0 : (j == 0 || j == coordinates.Length - 1 ? 1 : 2);
                for (var k = 0; k < repeat; k++)
                {
                    alt = CheckZ(point.Z, Altitude);
                    if (proxy)
                    {
                        // Point.Y is passed as latitude and point.X as longitude, and a NaN
                        // coordinate is replaced by 0.
                        Transform.geographic2enu(Latitude, Longitude, Altitude, double.IsNaN(point.Y) ? 0 : point.Y,
                            double.IsNaN(point.X) ? 0 : point.X, alt, 6378137.0, 298.257222101, ref x, ref z, ref up);

                        // The output order is (-x, up, z), with x negated and up placed in the
                        // second component.
                        _multiLineBufferObject.glVertex3f(
                            ToFloat(x*-1),
                            ToFloat(up),
                            ToFloat(z)
                            );

                        SelectionVertexBuffer.glVertex3f(
                            ToFloat(x*-1),
                            ToFloat(up),
                            ToFloat(z)
                            );
                    }
                    else
                    {
                        _multiLineBufferObject.glVertex3f(
                            ToFloat(point.X),
                            ToFloat(point.Y),
                            ToFloat(alt)
                            );

                        SelectionVertexBuffer.glVertex3f(
                            ToFloat(point.X),
                            ToFloat(point.Y),
                            ToFloat(alt)
                            );
                    }
                }
                }
                }
                // Each buffer is closed and uploaded separately; both must finish before Invalid
                // is cleared.
                _multiLineBufferObject.glEnd();
                _multiLineBufferObject.BufferData();

                SelectionVertexBuffer.glEnd();
                SelectionVertexBuffer.BufferData();

                Invalid = false;
            }
            // The base Invalidate runs on every call, even when nothing was rebuilt.
            base.Invalidate();
        }

        protected override void RenderInternal()
        {
            _multiLineBufferObject.Draw();
        }

        public override void Dispose()
        {
            // The base is disposed before this class's own line buffer.
            base.Dispose();
            _multiLineBufferObject.Dispose();
        }

        public override IGeometry Geometry
        {
            get { return _multiLineString; }
        }
    }
}
