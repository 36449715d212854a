/*
 * Draws one line-string feature as an OpenGL line strip, filling two vertex buffers in one pass.
 * The visible buffer uses the feature's COLOR attribute, or opaque white when that attribute is
 * not assigned. The inherited selection buffer is coloured from the layer and feature ids.
 * Invalidate rebuilds both buffers only while the Invalid flag is set, then clears the flag and
 * always calls the base, so repeated calls cost little until the flag is set again. RenderInternal
 * draws only the visible buffer.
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
    public class LineStringGeometryRenderBuffer:GeometryRenderBuffer
    {
        private Interfaces.Geometries.ILineString _lineString;
        private VertexBufferObject _lineBufferObject;

        public LineStringGeometryRenderBuffer(IGeometry geometry,IAttributesTable attributesTable, uint layerId,uint featureId) : base(attributesTable, layerId,featureId)
        {
            _lineString = (Interfaces.Geometries.ILineString)geometry;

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
                
                // x, y and z receive the transform's outputs by ref in the proxy branch. alt is
                // recomputed from each point's Z through CheckZ.
                double alt=0.0, x=alt, y=alt, z=alt;
                bool proxy = this.Proxy;

                // Both buffers are opened with the same mode and get the same vertices in the same
                // order, so the selection geometry lines up with what is drawn.
                SelectionVertexBuffer.glBegin(BeginMode.LineStrip);
                SelectionVertexBuffer.glColor4fv(LayerAndFeatureIdToColors());

                _lineBufferObject.glBegin(BeginMode.LineStrip);
                _lineBufferObject.glColor(drawcolor);
                foreach (var point in _lineString.Coordinates)
                {
                    alt = CheckZ(point.Z,this.Altitude);

                    // In proxy mode, each point's Y and X go to the transform, with NaN replaced
                    // by 0, and the buffer's own Latitude, Longitude and Altitude serve as origin.
                    // The result is written as (-x, z, y), so the third output becomes the second
                    // axis and the first is mirrored. Otherwise X, Y and alt are written as they
                    // are.
                    if (proxy)
                    {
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

                // Each buffer is closed before BufferData uploads its vertices. Invalid is cleared
                // only after both uploads.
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

        /// <summary>
        /// The base is disposed first, then the line buffer that this class created in its
        /// constructor.
        /// </summary>
        public override void Dispose ()
		{
			base.Dispose ();
			_lineBufferObject.Dispose();
			
		}

        public override IGeometry Geometry
        {
            get { return _lineString; }
        }
    }
}
