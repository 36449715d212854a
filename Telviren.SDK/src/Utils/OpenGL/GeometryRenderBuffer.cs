using System;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Base of the buffers that draw one geometry of a feature. Besides the drawing it keeps a
    /// selection buffer, drawn in a colour that encodes the layer id (red) and the feature id (green
    /// low byte, blue high byte), which MultipleLayerRenderer reads back to pick the feature.
    /// </summary>
    public abstract class GeometryRenderBuffer : IGeometryRenderBuffer
    {
        private readonly uint _layerId;
        private readonly uint _featureId;
        private double _latitude, _longitude, _altitude, _yaw, _pitch, _roll;

        protected GeometryRenderBuffer(IAttributesTable attributesTable, uint layerId, uint featureId)
        {
            Attributes = attributesTable;
            _layerId = layerId;
            _featureId = featureId;
            SelectionVertexBuffer = new VertexBufferObject();
            Invalid = true;
        }

        /// <summary>
        /// Holds the geometry in the id colour, for picking.
        /// </summary>
        protected VertexBufferObject SelectionVertexBuffer { get; private set; }

        public abstract IGeometry Geometry { get; }

        public IAttributesTable Attributes { get; set; }

        /// <summary>
        /// True while the buffers must be built again from the geometry.
        /// </summary>
        public bool Invalid { get; set; }

        /// <summary>
        /// True when the coordinates are longitude and latitude, turned into metres around the
        /// position on the CPU; false when they are drawn as they are (or by the WGS84 shader).
        /// </summary>
        public bool Proxy { get; set; }

        public ShaderProgram CurrentShader { get; set; }

        /// <summary>
        /// Subclasses rebuild their buffers when Invalid and then call this.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        /// <summary>
        /// Draws the geometry's own buffers.
        /// </summary>
        protected abstract void RenderInternal();

        public void Render()
        {
            if (CurrentShader != null)
            {
                CurrentShader.Activate();
            }
            RenderInternal();
            if (CurrentShader != null)
            {
                CurrentShader.Deactivate();
            }
        }

        /// <summary>
        /// The caller has the shader active and the pick matrix set.
        /// </summary>
        public void RenderSelection()
        {
            SelectionVertexBuffer.Draw();
        }

        public virtual void Dispose()
        {
            SelectionVertexBuffer.Dispose();
        }

        public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude, double yaw, double pitch, double roll)
        {
            _longitude = longitude;
            _latitude = latitude;
            _altitude = altitude;
            _yaw = yaw;
            _pitch = pitch;
            _roll = roll;
        }

        public double Latitude { get { return _latitude; } }
        public double Longitude { get { return _longitude; } }
        public double Altitude { get { return _altitude; } }
        public double Yaw { get { return _yaw; } }
        public double Pitch { get { return _pitch; } }
        public double Roll { get { return _roll; } }

        /// <summary>
        /// Layer 3, feature 528 (0x0210) gives red 3, green 0x10 and blue 0x02, each over 255.
        /// </summary>
        protected float[] LayerAndFeatureIdToColors()
        {
            return new float[]
            {
                (_layerId & 0xFF) / 255f,
                (_featureId & 0xFF) / 255f,
                ((_featureId >> 8) & 0xFF) / 255f,
                1f
            };
        }

        /// <summary>
        /// A coordinate without height (NaN) lies at the given altitude.
        /// </summary>
        protected static double CheckZ(double z, double altitude)
        {
            return double.IsNaN(z) ? altitude : z;
        }

        protected static float ToFloat(double value)
        {
            return (float)value;
        }
    }
}
