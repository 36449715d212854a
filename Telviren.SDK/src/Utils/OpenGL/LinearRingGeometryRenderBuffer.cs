/*
 * Draws one linear-ring feature as an OpenGL line loop, using the same scheme as the line-string
 * renderer. The visible vertex buffer uses the feature's COLOR attribute, or white when none is
 * assigned. The inherited selection buffer is coloured from the layer and feature ids. Both
 * buffers are rebuilt in Invalidate only while Invalid is set. After walking the ring's
 * coordinates, it writes one more vertex to each buffer. RenderInternal draws only the visible
 * buffer, and Dispose releases that buffer after the base.
 */
using System;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces.Geometries;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using Telviren.SDK.Interfaces;

using Telviren.SDK.Math.Gis;
namespace Telviren.SDK.Utils.OpenGL
{
    public class LinearRingGeometryRenderBuffer:GeometryRenderBuffer
    {
        private Interfaces.Geometries.ILinearRing LinearRing;
        private VertexBufferObject _lineBufferObject;

        public LinearRingGeometryRenderBuffer(IGeometry geometry,IAttributesTable attributesTable, uint layerId,uint featureId) : base(attributesTable, layerId,featureId)
        {
            LinearRing = (Interfaces.Geometries.ILinearRing)geometry;

            _lineBufferObject = new VertexBufferObject();
            _lineBufferObject.CollapseCommonVertices(true);
        }

        public override void Invalidate()
        {
            if (Invalid)
            {

                var drawcolor = Color.FromArgb(255, Color.White);
                var colorconverter = new AttributesTableToValueConverter<Color>(Attributes, "COLOR");
                if (colorconverter.Assigned)
                { 
                    drawcolor = colorconverter.Value;
             
                }
                
                // x, y and z are filled by ref only in the proxy branch, and they keep their last
                // values after the loop.
                double alt=0.0, x=alt, y=alt, z=alt;
                bool proxy = this.Proxy;

                SelectionVertexBuffer.glBegin(BeginMode.LineLoop);
                SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());

                // LineLoop is used for both buffers, with identical vertices in identical order,
                // so selection picks the same outline that is drawn.
                _lineBufferObject.glBegin(BeginMode.LineLoop);
                _lineBufferObject.glColor(drawcolor);
                // prev captures only the first coordinate, because it is assigned only while still
                // null. For an empty ring it stays null, and no extra vertex is written.
                ICoordinate prev = null;
                foreach (var point in LinearRing.Coordinates)
                {
                    if (prev == null) prev = point;
                    alt = CheckZ(point.Z,this.Altitude);

                    if (proxy)
                    {
                        // In proxy mode the point's Y and X go to the transform, with NaN replaced
                        // by 0, around the buffer's Latitude, Longitude and Altitude. The vertex
                        // is stored as (-x, z, y). The other branch stores X, Y and the CheckZ
                        // altitude unchanged.
                        Transform.geographic2enu(this.Latitude, this.Longitude, this.Altitude,
                                    Double.IsNaN(point.Y) ? 0.0 : point.Y,
                                    Double.IsNaN(point.X) ? 0.0 : point.X,
                                    alt,
                                    6.378137e+06, 298.257222101, ref x, ref y, ref z);

                        _lineBufferObject.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                        SelectionVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                    }
                    else
                    {
                        _lineBufferObject.glVertex3f(ToFloat(point.X), ToFloat(point.Y), ToFloat(alt));
                        SelectionVertexBuffer.glVertex3f(ToFloat(point.X), ToFloat(point.Y), ToFloat(alt));
                    }
                }

                //Close
                if (prev != null) {
                  
                    // In proxy mode the extra vertex reuses x, y and z as left by the last
                    // transform call in the loop. In the other branch it repeats the first
                    // coordinate, with its Z passed through CheckZ again.
                    if (proxy)
                    {
                        _lineBufferObject.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                        SelectionVertexBuffer.glVertex3f(ToFloat(x * -1), ToFloat(z), ToFloat(y));
                    }
                    else
                    {
                        SelectionVertexBuffer.glVertex3f(ToFloat(prev.X), ToFloat(prev.Y), ToFloat(CheckZ(prev.Z, this.Altitude)));
                        _lineBufferObject.glVertex3f(ToFloat(prev.X), ToFloat(prev.Y), ToFloat(CheckZ(prev.Z, this.Altitude)));
                    }
                }
                
                // Each buffer is closed and uploaded with BufferData before Invalid is cleared.
                // base.Invalidate runs on every call, whether or not a rebuild happened.
                _lineBufferObject.glEnd();
                _lineBufferObject.BufferData();

                SelectionVertexBuffer.glEnd();
                SelectionVertexBuffer.BufferData();

                Invalid = false;
            }

            base.Invalidate();
        }

        protected override void RenderInternal()
        {
            _lineBufferObject.Draw();
        }

        public override void Dispose ()
		{
			base.Dispose ();
			_lineBufferObject.Dispose();
			
		}

        public override IGeometry Geometry
        {
            get { return LinearRing; }
        }
    }
}
