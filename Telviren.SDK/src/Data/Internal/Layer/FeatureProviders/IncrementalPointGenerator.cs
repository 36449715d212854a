/*
 * Turns each coordinate the provider adds into a standalone point feature, styles it, puts it on
 * the layer and reports it as completed at once, so a single click is a finished geometry and
 * GeometryComplete has nothing to do. The CoordinateProvider setter wires the provider's add and
 * scroll-down events to New and State. Scroll-down flips the active flag, and New ignores input
 * while inactive. State changes, including the brief ready pulse after each point, go out through
 * ActiveStateChanged.
 */
using System.Drawing;
using GeoAPI.CoordinateSystems;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Attributes;
using Telviren.SDK.Data.Events;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;
using Telviren.SDK.Interfaces.Geometries;
using IGeometry = Telviren.SDK.Interfaces.Geometries.IGeometry;

namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders
{
    public class IncrementalPointGenerator : GeometryBuilderBase, IGeometryBuilder, ICoordinateProviderObserver, IHasActiveState
    {
        #region Privates

        private IGeometryFactory _factory = new GeometryFactoryInternal();
        private ILayer _layer;
        private ICoordinateProvider _provider;
        private bool _ready;
        private bool _active = true;
        #endregion

        #region Events

        public event ActiveStateChangedEventHandler ActiveStateChanged;

        #endregion

        #region Internal Event Handlers

        private void New(object sender, ICoordinateAddedEventArgs args)
        {
            if (!_active) return;
            var x = args.Coordinate;
       
            // Builds a fresh Coordinate from X, Y and Z rather than keeping args.Coordinate
            // itself.
            var geometry = (IGeometry)_factory.CreatePoint(new Coordinate(x.X, x.Y, x.Z));

            var feature = new Feature(geometry);

            feature.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
            feature.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
            feature.Attributes.Add(new LineWidthAttribute(2));
            feature.Attributes.Add(new PointSizeAttribute(5));
            // When no layer is set, the feature is built but dropped, and no ready notification or
            // GeometryCompleted event follows.
            if (_layer != null)
            {
                _layer.Features.Add(feature);
                // Ready is true only during this NotifyState call, so listeners see a one-shot
                // signal; it is reset before OnGeometryCompleted runs.
                _ready = true;
                NotifyState();
                _ready = false;
                OnGeometryCompleted(new GeometryCompletedEventArgs(feature));
            }
        }
        #endregion

        /// <summary>
        /// The Layer that contains the features generated
        /// </summary>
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

        /// <summary>
        /// The CoordinateProvider that supplies the new Coordinates
        /// </summary>
        public ICoordinateProvider CoordinateProvider
        {
            get
            {
                return _provider;
            }
            set
            {
                // The handlers are first taken off the previous provider, so only the provider
                // assigned last feeds this generator.
                if (_provider != null)
                {
                    _provider.CoordinateAddedEvent -= New;
                    _provider.MouseScrollDownEvent -= State;
                }
                _provider = value;
               
                _provider.CoordinateAddedEvent += New;
                _provider.MouseScrollDownEvent += State;
                // Announces the current state once the new provider is attached.
                NotifyState();
            }
        }

        /// <summary>
        /// Method to detach from Coordinate provider event
        /// </summary>
        public void Unload()
        {
            if (_provider == null) return;
            _provider.CoordinateAddedEvent -= New;
            _provider.MouseScrollDownEvent -= State;
            // Deactivates after detaching, so the ActiveStateChanged raised next reports Active as
            // false.
            _active = false;
            NotifyState();

        }

        /// <summary>
        /// Method should be called when geometry is Completed
        /// </summary>
        public void GeometryComplete()
        {
            //Empty
        }

        /// <summary>
        /// Each mouse scroll-down switches between accepting and ignoring clicks, and each switch
        /// is announced.
        /// </summary>
        private void State(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _active = !_active;
            NotifyState();
        }

        private void NotifyState()
        {
            if (ActiveStateChanged != null) ActiveStateChanged(this, new ActiveStateChangedEvent()
            {
                Active = _active,
                Ready = _ready
            });
        }
    }

}
