/*
 * Keeps one render buffer per feature of a layer and passes layer-wide state (pose, proxy flag,
 * shader, invalid flag) on to those buffers. Each instance claims a numeric id from a process-wide
 * table of 256 slots when constructed and frees it in Dispose; every feature buffer is built with
 * that id. A ReaderWriterLockSlim guards the buffer list: Render, RenderSelection and lookups read
 * it, while Invalidate, AddFeature, RemoveFeature and Dispose change it under the write lock.
 * Callers set the pose and flags, then call Invalidate, which pushes the pose to the buffers and,
 * if the layer was marked invalid, first rebuilds the list to match the layer's current features.
 */
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Telviren.SDK.Utils.OpenGL
{
    public class LayerRenderBuffer : ILayerRenderBuffer
    {
        /// <summary>
        /// Shared by every instance: entry i is true while some layer holds id i. It is only read
        /// or written under _staticLockObject.
        /// </summary>
        private static bool[] _layerSlots = new bool[256];
        private static object _staticLockObject = new object();

        private ILayer _layer = null;
        /// <summary>
        /// Buffers in render order. Invalidate replaces the whole list when it rebuilds.
        /// </summary>
        private IList<IFeatureRenderBuffer> _features;
        /// <summary>
        /// When true, the next Invalidate reconciles _features with _layer.Features instead of only
        /// refreshing the existing buffers.
        /// </summary>
        private bool _invalid;

        private ReaderWriterLockSlim _rwLock = null;

        // Current layer Coords
        private double _latitude;
        /// <summary>
        /// Layer pose, stored by SetLongitudeLatitudeAltitudeYawPitchRoll and copied into feature
        /// buffers only during Invalidate.
        /// </summary>
        private double _longitude;
        private double _altitude;
        private double _yaw;
        private double _pitch;
        private double _roll;
        /// <summary>
        /// Copied to every current buffer and given to buffers created later.
        /// </summary>
        private bool _proxy;

        //Processes
        private FeatureChangedEventHandler _featureChangedHandler;
        private FeatureAddedEventHandler _featureAddedEventHandler;

        /// <summary>
        /// Slot index claimed in Init, also passed to each FeatureRenderBuffer.
        /// </summary>
        private UInt32 _layerId = 0;

        private ShaderProgram _shader = null;

        public LayerRenderBuffer(ILayer layer)
        {
            _layer = layer;
            Init();
        }

        private void Init()
        {
            // look for an empty slot in array
            lock (_staticLockObject)
            {
                // Takes the lowest free slot: with slots 0 and 1 held and 2 free, the id becomes
                // 2. If all 256 are held, nothing is claimed and the id keeps its default of 0.
                for (UInt32 i = 0; i < _layerSlots.Length; i++)
                {
                    if (!_layerSlots[i])
                    {
                        _layerSlots[i] = true;
                        _layerId = i;
                        break;
                    }
                }
            }

            // The lock must exist before InitFeatures runs and before any other member that takes
            // it is used.
            _rwLock = new ReaderWriterLockSlim();
            _invalid = false;
            _features = new List<IFeatureRenderBuffer>();
            InitFeatures();
        }

        public UInt32 LayerId
        {
            get
            {
                return _layerId;
            }
        }


        private void InitFeatures()
        {
            if (_layer != null)
            {
                // One buffer per existing feature, in the layer's order.
                foreach (IFeature feature in _layer.Features)
                {
                    _features.Add(new FeatureRenderBuffer(feature, _layerId));

                    feature.FeatureChanged += _featureChangedHandler;
                }
            }
        }

        void FeatureChangedHandler(object sender, IFeatureChangedEventArgs args)
        {
        }

        void FeatureAddeddHandler(object sender, IFeatureAddedEventArgs args)
        {
            // Only sets the flag; the buffer list itself changes on the next Invalidate.
            Invalid = true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // clean up any static slots used
            lock (_staticLockObject)
            {
                // Frees the id for the next LayerRenderBuffer that is constructed.
                _layerSlots[_layerId] = false;
            }

            // Waits for any Render or lookup in progress before the buffers are disposed.
            _rwLock.EnterWriteLock();

            foreach (IFeatureRenderBuffer feature in _features)
            {
                feature.Feature.FeatureChanged -= _featureChangedHandler;
                feature.Dispose();
            }
            _layer.FeatureAdded -= _featureAddedEventHandler;
            _layer.FeatureChanged -= _featureChangedHandler;


            _rwLock.ExitWriteLock();
            // Once the lock is disposed, any later call that takes it throws
            // ObjectDisposedException, so Dispose must be the last call.
            _rwLock.Dispose();
        }

        #endregion

        public void Invalidate()
        {
            _rwLock.EnterWriteLock();

            // Rebuild path: the new list holds the kept buffers first, in their old order, then
            // new buffers in layer order. Example: buffers for A and B with layer features B and C
            // give B refreshed, A disposed and C created, so the list becomes B, C.
            if (_invalid)
            {
                IList<IFeatureRenderBuffer> updatedFeatures = new List<IFeatureRenderBuffer>();

                // we need to add/remove features
                IList<IFeature> found = new List<IFeature>();
                foreach (IFeatureRenderBuffer frb in _features)
                {
                    if (_layer.Features.Contains(frb.Feature))
                    {
                        updatedFeatures.Add(frb);
                        found.Add(frb.Feature);
                        frb.SetLongitudeLatitudeAltitudeYawPitchRoll(_longitude, _latitude, _altitude, _yaw, _pitch, _roll);
                        frb.Invalidate();
                    }
                    else
                    {
                        frb.Feature.FeatureChanged -= _featureChangedHandler;
                        // Buffers for features no longer in the layer are disposed here, not just
                        // dropped from the list.
                        frb.Dispose();
                    }
                }

                foreach (IFeature feature in _layer.Features)
                {
                    if (!found.Contains(feature))
                    {
                        // New buffers here get the layer pose, Proxy and CurrentShader, like AddFeature.
                        IFeatureRenderBuffer nfrb = new FeatureRenderBuffer(feature, _layerId);
                        nfrb.SetLongitudeLatitudeAltitudeYawPitchRoll(_longitude, _latitude, _altitude, _yaw, _pitch, _roll);
                        nfrb.Proxy = _proxy;
                        nfrb.CurrentShader = _shader;
                        nfrb.Invalid = true;
                        feature.FeatureChanged += _featureChangedHandler;
                        updatedFeatures.Add(nfrb);
                    }
                }

                // Kept buffers are still referenced by updatedFeatures, so clearing the old list
                // does not lose them.
                _features.Clear();

                _features = new List<IFeatureRenderBuffer>(updatedFeatures.AsEnumerable());

                // The flag is cleared only here, so one rebuild covers every Invalid = true set
                // before this call.
                _invalid = false;
            }
            else
            {
                // Refresh path: no buffers are added or removed. Each one just gets the current
                // pose and is invalidated.
                foreach (IFeatureRenderBuffer frb in _features)
                {
                    frb.SetLongitudeLatitudeAltitudeYawPitchRoll(_longitude, _latitude, _altitude, _yaw, _pitch, _roll);
                    frb.Invalidate();
                }
            }

            _rwLock.ExitWriteLock();
        }

        public void Render()
        {
            // A read lock lets Render and RenderSelection run alongside each other, while
            // Invalidate and list changes wait.
            _rwLock.EnterReadLock();

            // *** anything that could potentially be seen inside the VIEWPORT should be rendered
            foreach (IFeatureRenderBuffer frb in _features)
            {
                frb.Render();
            }

            _rwLock.ExitReadLock();
        }

        public void RenderSelection()
        {
            _rwLock.EnterReadLock();

            foreach (IFeatureRenderBuffer frb in _features)
            {
                // Same traversal as Render, calling each buffer's selection pass instead.
                frb.RenderSelection();
            }

            _rwLock.ExitReadLock();
        }

        #region ILayerRenderBuffer Members

        /// <summary>
        /// Setting true makes the next Invalidate rebuild the list. The value is also copied to
        /// every current buffer.
        /// </summary>
        public bool Invalid
        {
            set
            {
                _rwLock.EnterWriteLock();
                _invalid = value;

                // update teh features
                foreach (IFeatureRenderBuffer frb in _features)
                {
                    frb.Invalid = value;
                }

                _rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Only stores the pose, without locking; buffers see it after the next Invalidate. The
        /// parameters come longitude first.
        /// </summary>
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

        public bool Proxy
        {
            get { return _proxy; }

            // Also copied to every current buffer; AddFeature and the rebuild in Invalidate give
            // new buffers this value.
            set
            {
                _rwLock.EnterReadLock();

                _proxy = value;

                // update the features
                foreach (IFeatureRenderBuffer frb in _features)
                {
                    frb.Proxy = value;
                }

                _rwLock.ExitReadLock();
            }
        }

        public ILayer Layer { get { return _layer; } }

        public void SetInvalid(IFeature feature, bool value)
        {
            _rwLock.EnterReadLock();

            foreach (IFeatureRenderBuffer frb in _features)
            {
                // Every buffer whose Feature equals the argument gets the flag; with no match, no
                // buffer changes.
                if (frb.Feature.Equals(feature))
                {
                    frb.Invalid = value;
                }
            }

            _rwLock.ExitReadLock();
        }

        public void AddFeature(IFeature item)
        {
            // Built before the lock is taken. It gets the proxy flag and shader here, and the pose
            // on the next Invalidate. There is no duplicate check, so adding a feature twice gives
            // two buffers.
            IFeatureRenderBuffer frb = new FeatureRenderBuffer(item, _layerId);
            _rwLock.EnterWriteLock();

            frb.Proxy = _proxy;
            frb.CurrentShader = _shader;
            // not sure this is needed
            frb.Invalid = true;
            _features.Add(frb);

            _rwLock.ExitWriteLock();
        }

        public void RemoveFeature(IFeature item)
        {
            _rwLock.EnterWriteLock();

            foreach (IFeatureRenderBuffer frb in _features)
            {
                if (frb.Feature.Equals(item))
                {
                    // Only the first match is removed. The break right after Remove is needed,
                    // because continuing a foreach over a modified List throws
                    // InvalidOperationException.
                    _features.Remove(frb);
                    frb.Dispose();
                    break;
                }
            }

            _rwLock.ExitWriteLock();
        }

        public IFeature GetFeature(UInt32 featureId)
        {
            IFeature found = null;
            _rwLock.EnterReadLock();
            foreach (IFeatureRenderBuffer frb in _features)
            {
                // Linear search on the buffer's FeatureId; returns the first match, or null when
                // nothing matches.
                if (frb.FeatureId.Equals(featureId))
                {
                    found = frb.Feature;
                    break;
                }

            }
            _rwLock.ExitReadLock();

            return found;
        }

        public bool Editable { get { return _layer.Editable; } }

        public bool Visible { get { return _layer.Visible; } }

        public bool Selectable { get { return _layer.Selectable; } }

        public ShaderProgram CurrentShader
        {
            get { return _shader; }

            set
            {
                // Stored before the lock is taken so buffers created later pick it up, then pushed
                // to every existing buffer.
                _shader = value;

                _rwLock.EnterWriteLock();

                foreach (IFeatureRenderBuffer frb in _features)
                {
                    frb.CurrentShader = _shader;
                }

                _rwLock.ExitWriteLock();
            }
        }

        #endregion
    }
}
