/*
 * Keeps a single point feature on a layer in step with a moving coordinate. Setting
 * CoordinateProvider attaches one change handler, chosen by the CoordinateHandling value given to
 * the constructor. LockedChange drops a coordinate when another update holds the lock,
 * BlockedChange waits for the lock, and Change updates without synchronization. Each handler
 * funnels into UpdateLayer, which finds or creates the feature on first use and then replaces its
 * geometry with a point at the new coordinate.
 */
using System;
using System.Drawing;
using System.Linq;
using Telviren.SDK.Data.Attributes;
using Telviren.SDK.Interfaces.Events;
using ICoordinateProvider = Telviren.SDK.Interfaces.ICoordinateProvider;
using ICoordinateProviderObserver = Telviren.SDK.Interfaces.ICoordinateProviderObserver;
using ILayer = Telviren.SDK.Interfaces.ILayer;

namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders
{
    public class MouseLayerCoordinateProvider : ICoordinateProviderObserver
    {
        #region ICoordinateProviderObserver
        private object _lock = new object();

        private ILayer _layer = null;
        private Interfaces.IFeature _feature = null;
        private ICoordinateProvider _provider = null;
        private GeoAPI.Geometries.IGeometryFactory _factory = new GeometryFactoryInternal();
        /// <summary>
        /// Set only in the constructor. SetEvents and Unload both switch on it, so subscribing and
        /// unsubscribing pick the same handler.
        /// </summary>
        private Telviren.SDK.Data.Enumerations.CoordinateHandling _coordinateRecievedHandling;

        public MouseLayerCoordinateProvider(Data.Enumerations.CoordinateHandling coordinateRecievedHandling)
        {
            _coordinateRecievedHandling = coordinateRecievedHandling;
        }

        public ILayer Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        public Interfaces.ICoordinateProvider CoordinateProvider
        {
            get
            {
                return _provider;
            }
            set
            {
                if (_provider != null)
                {
                    // The old provider is released before the field changes, because Unload works
                    // on whatever _provider holds at that moment.
                    Unload();
                }
                _provider = value;
                SetEvents();
            }
        }

        private void SetEvents()
        {
            // Unsubscribes from the provider just assigned so its handlers are not added twice;
            // the old provider is released by the CoordinateProvider setter.
            if (_provider != null)
            {
                Unload();
            }

            switch (_coordinateRecievedHandling)
            {
                case Enumerations.CoordinateHandling.Locking:
                    _provider.CoordinateChangedEvent += LockedChange;
                    break;
                case Enumerations.CoordinateHandling.Blocking:
                    _provider.CoordinateChangedEvent += BlockedChange;
                    break;
                case Enumerations.CoordinateHandling.None:
                    _provider.CoordinateChangedEvent += Change;
                    break;
                // Any other handling value subscribes nothing, so the layer never receives
                // updates.
                default:
                    break;
            }
        }

        /// <summary>
        /// Needs a provider to be assigned, since _provider is dereferenced without a check.
        /// Removing a handler that was never added leaves the event unchanged.
        /// </summary>
        public void Unload()
        {
            switch (_coordinateRecievedHandling)
            {
                case Enumerations.CoordinateHandling.Locking:
                    _provider.CoordinateChangedEvent -= LockedChange;
                    break;
                case Enumerations.CoordinateHandling.Blocking:
                    _provider.CoordinateChangedEvent -= BlockedChange;
                    break;
                case Enumerations.CoordinateHandling.None:
                    _provider.CoordinateChangedEvent -= Change;
                    break;
                default:
                    break;
            }
        }

        private void UpdateLayer(Interfaces.Geometries.ICoordinate cor)
        {
            try
            {
                // The feature is looked up lazily on the first coordinate. If CreateFeature fails,
                // _feature stays null and the next coordinate tries again.
                if (_feature == null)
                {
                    CreateFeature(cor);
                }
                if (_feature != null)
                {
                    Interfaces.Geometries.IGeometry geo = (Interfaces.Geometries.IGeometry)_factory.CreatePoint(new GeoAPI.Geometries.Coordinate(cor.X, cor.Y, cor.Z));
                    _feature.Geometry = geo;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("UpdateLayer :: " + err);
            }
        }

        private void CreateFeature(Interfaces.Geometries.ICoordinate cor)
        {
            try
            {
                if (_layer == null)
                {
                    throw new Exception("null layer detected at MouseLayerProvider");
                }
                // An empty layer gets a new styled point feature: an opaque white outline, a red
                // fill with alpha 123 of 255, line width 2 and point size 5.
                if (_layer.Features.Count() <= 0)
                {
                    Interfaces.Geometries.IGeometry itemToDraw = (Interfaces.Geometries.IGeometry)_factory.CreatePoint(new GeoAPI.Geometries.Coordinate(cor.X, cor.Y, cor.Z));
                    _feature = new Feature(itemToDraw);
                    _feature.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                    _feature.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                    _feature.Attributes.Add(new LineWidthAttribute(2));
                    _feature.Attributes.Add(new PointSizeAttribute(5));

                    _layer.Features.Add(_feature);
                }
                else
                {
                    // Otherwise the layer's first feature is taken over, whatever its geometry,
                    // and UpdateLayer then replaces that geometry with a point.
                    _feature = _layer.Features.First();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("UpdateLayer :: " + err);
            }
        }

        private void LockedChange(object sender, ICoordinateChangedEventArgs args)
        {
            // TryEnter returns at once, so if another thread is inside, this coordinate is skipped
            // rather than waited for.
            if (System.Threading.Monitor.TryEnter(_lock))
            {
                UpdateLayer(args.Coordinate);
                System.Threading.Monitor.Exit(_lock);
            }
        }

        private void BlockedChange(object sender, ICoordinateChangedEventArgs args)
        {
            bool lockTaken = false;
            try
            {
                // The ref lockTaken form lets the finally block release the lock only if Enter
                // actually acquired it.
                System.Threading.Monitor.Enter(_lock, ref lockTaken);
                UpdateLayer(args.Coordinate);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(_lock);
                }
            }
        }

        private void Change(object sender, ICoordinateChangedEventArgs args)
        {
            // No lock is taken, so the coordinate is applied directly on whatever thread raises
            // the event.
            UpdateLayer(args.Coordinate);
        }
        #endregion
    }
}
