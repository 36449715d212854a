/*
 * Wraps one feature in a render buffer chosen by the runtime type of its geometry, and gives most
 * features a process-wide id from a shared table of 65536 slots. A reader-writer lock guards the
 * inner buffer: construction, Invalidate, Dispose and the Invalid setter take the write lock,
 * while positioning takes only the read lock. Invalidate replaces the inner buffer when the
 * feature now holds a different geometry object, carrying proxy mode, shader and pose over to the
 * new one. Dispose frees the slot before disposing the inner buffer and the lock.
 */
using System.Threading;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Utils.OpenGL
{
    public class FeatureRenderBuffer : IFeatureRenderBuffer
    {
        /// <summary>
        /// Shared by all instances and guarded by _staticLockObject; index i marked true means id i
        /// is taken, and that index becomes the feature id passed to every geometry buffer.
        /// </summary>
        private static bool[] _featureSlots = new bool[65536];
        private static object _staticLockObject = new object();
        private IFeature _feature;
        private IGeometryRenderBuffer _gvb;
        private FeatureChangedEventHandler _featureChangedEventHandler;
        private ReaderWriterLockSlim _rwLock;
        private uint _layerId;
        private uint _featureId;
        private bool _ownsSlot;

        public FeatureRenderBuffer(IFeature feature, uint layerId)
        {
            _layerId = layerId;
            _feature = feature;
            _rwLock = new ReaderWriterLockSlim();
            uint i;
            // Multipoint features take no slot and keep id 0. If all 65536 slots are taken, the
            // loop ends without a match, so the id is also 0 and _ownsSlot stays false, which
            // keeps Dispose from clearing slot 0.
            if (!(feature.Geometry is IMultiPoint))
                lock (_staticLockObject)
                    for (i = 0; i < _featureSlots.Length; i++)
                        if (!_featureSlots[i])
                        {
                            _featureSlots[i] = true;
                            _featureId = i;
                            _ownsSlot = true;
                            break;
                        }
            // The write lock keeps callers that take the lock from reaching _gvb before it is
            // assigned.
            _rwLock.EnterWriteLock();
            InitGeometry(_feature.Geometry, _feature.Attributes);
            _rwLock.ExitWriteLock();
        }

        private void FeatureChangedHandler(object sender, IFeatureChangedEventArgs args)
        {
            Invalid = true;
        }

        public void InitGeometry(IGeometry geometry, IAttributesTable attributes)
        {
            // The first matching type wins; a geometry that matches none leaves _gvb unchanged.
            if (geometry is IPoint)
                _gvb = new PointGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            else if (geometry is ILineString)
                _gvb = new LineStringGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            else if (geometry is IPolygon)
                _gvb = new PolygonGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            else if (geometry is IMultiPolygon)
                _gvb = new MultiPolygonGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            else if (geometry is ILinearRing)
                _gvb = new LinearRingGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            else if (geometry is IMultiLineString)
                _gvb = new MultiLineStringGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            else if (geometry is IMultiPoint)
                _gvb = new MultiPointGeometryRenderBuffer(geometry, attributes, _layerId, _featureId);
            // A new buffer starts out invalid, so its first Invalidate builds vertex data.
            _gvb.Invalid = true;
        }

        public void Render()
        {
            _gvb.Render();
        }

        public void RenderSelection()
        {
            _gvb.RenderSelection();
        }

        public void Dispose()
        {
            // Only a slot this instance claimed is cleared, so a shared id 0 is never released by
            // a feature that did not take it.
            if (_ownsSlot)
                lock (_staticLockObject)
                    _featureSlots[_featureId] = false;
            _rwLock.EnterWriteLock();
            _feature.FeatureChanged -= _featureChangedEventHandler;
            _gvb.Dispose();
            _rwLock.ExitWriteLock();
            _rwLock.Dispose();
        }

        public void Invalidate()
        {
            _rwLock.EnterWriteLock();

            // This is a reference comparison: swapping in a new geometry object triggers a rebuild
            // even if its coordinates are equal. The old buffer's state is read before Dispose
            // because InitGeometry replaces it.
            if (_feature.Geometry != _gvb.Geometry)
            {
                var proxy = _gvb.Proxy;
                var shader = _gvb.CurrentShader;
                var latitude = _gvb.Latitude;
                var longitude = _gvb.Longitude;
                var altitude = _gvb.Altitude;
                var yaw = _gvb.Yaw;
                var pitch = _gvb.Pitch;
                var roll = _gvb.Roll;
                _gvb.Dispose();
                InitGeometry(_feature.Geometry, _feature.Attributes);
                _gvb.CurrentShader = shader;
                _gvb.SetLongitudeLatitudeAltitudeYawPitchRoll(longitude, latitude, altitude, yaw, pitch, roll);
                _gvb.Proxy = proxy;
            }
            // The attributes table was replaced, for example with a new color, so the buffer is
            // marked for a rebuild even when the geometry is unchanged.
            if (_feature.Attributes != _gvb.Attributes)
                _gvb.Invalid = true;

            _gvb.Invalidate();

            _rwLock.ExitWriteLock();
        }

        public bool Invalid
        {
            set
            {
                _rwLock.EnterWriteLock();
                _gvb.Invalid = value;
                _rwLock.ExitWriteLock();
            }
        }

        public IFeature Feature
        {
            get { return _feature; }
        }

        public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude,
            double yaw, double pitch, double roll)
        {
            // Only the read lock is taken: it blocks a concurrent rebuild or dispose, but several
            // callers may set the pose at the same time.
            _rwLock.EnterReadLock();
            _gvb.SetLongitudeLatitudeAltitudeYawPitchRoll(longitude, latitude, altitude, yaw, pitch, roll);
            _rwLock.ExitReadLock();
        }

        /// <summary>
        /// The pose getters take no lock.
        /// </summary>
        public double Latitude
        {
            get { return _gvb.Latitude; }
        }

        public double Longitude
        {
            get { return _gvb.Longitude; }
        }

        public double Altitude
        {
            get { return _gvb.Altitude; }
        }

        public double Yaw
        {
            get { return _gvb.Yaw; }
        }

        public double Pitch
        {
            get { return _gvb.Pitch; }
        }

        public double Roll
        {
            get { return _gvb.Roll; }
        }

        public bool Proxy
        {
            get { return _gvb.Proxy; }
            set { _gvb.Proxy = value; }
        }

        public uint FeatureId
        {
            get { return _featureId; }
        }

        public ShaderProgram CurrentShader
        {
            get { return _gvb.CurrentShader; }
            set { _gvb.CurrentShader = value; }
        }
    }
}
