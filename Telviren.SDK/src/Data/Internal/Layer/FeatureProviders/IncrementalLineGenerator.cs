using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
    /// <summary>
    /// Builds a two-point line: the first click starts a preview from that point to the mouse, the
    /// second click completes it. Scrolling down toggles whether clicks and moves are taken.
    /// </summary>
    public class IncrementalLineGenerator : GeometryBuilderBase, IGeometryBuilder, ICoordinateProviderObserver, IHasActiveState
    {
        #region Privates

        private bool _active = true;
        private IGeometryFactory _factory = new GeometryFactoryInternal();
        /// <summary>
        /// Preview segment: index 0 is the first click, index 1 follows the mouse until the second
        /// click.
        /// </summary>
        private Coordinate[] _currentLine = new Coordinate[2];
        private List<Coordinate> _coordinates = new List<Coordinate>();
        private ILayer _layer;
        private bool _ready;
        private ICoordinateProvider _provider;

        #endregion

        #region Events

        #region ActiveStateChanged

        /// <summary>
        /// Event raised when the active state of the Feature Provider has been changed
        /// </summary>
        public event ActiveStateChangedEventHandler ActiveStateChanged;

        #endregion

        #endregion

        #region Internal Event Handlers

        /// <summary>
        /// New point has been added
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="args">The event argument</param>
        private void New(object sender, ICoordinateAddedEventArgs args)
        {
            if (!_active) return;

            var x = args.Coordinate;
            // Copies the incoming coordinate so later edits by the provider do not move the stored
            // point.
            var c = new Coordinate(x.X, x.Y, x.Z);
            _coordinates.Add(c);

            // The second click ends the line at once, so the stored list never holds more than two
            // points.
            if (_coordinates.Count == 2)
            {
                GeometryComplete();
                return;
            }
            // Both ends start on the clicked point, giving a zero-length preview until the mouse
            // moves.
            _currentLine[0] = c;
            _currentLine[1] = c;

            Update();
        }

        /// <summary>
        /// End point of the line has been changed
        /// </summary>
        /// <param name="sender">The object that raised the event</param>
        /// <param name="args">The event argument</param>
        private void Change(object sender, ICoordinateChangedEventArgs args)
        {
            if (!_active) return;

            var x = args.Coordinate;
            // Mouse moves before the first click are ignored, since there is no start point to
            // draw from.
            if (_coordinates.Count == 0) return;

            _currentLine[1] = new Coordinate(x.X, x.Y, x.Z);
            Update();
        }

        #endregion
        
        private void Update()
        {
            var currentLine = (IGeometry)_factory.CreateLineString(_currentLine);
            // The feature is created and added to the layer only on the first click, after that
            // only its geometry is replaced.
            if (_feature == null && _coordinates.Count == 1)
            {
                _feature = new Feature(currentLine);
                _feature.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                _feature.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                _feature.Attributes.Add(new LineWidthAttribute(2));
                _feature.Attributes.Add(new PointSizeAttribute(5));
                if (_layer != null)
                {
                    _layer.Features.Add(_feature);
                }
            }
            else
            {
                _feature.Geometry = currentLine;
            }
        }

        /// <summary>
        /// Method should be called when geometry is Completed
        /// </summary>
        public void GeometryComplete()
        {
            if (!_active) return;
            // Built from the clicked points only, so the final line is independent of where the
            // mouse last was.
            var geometry = (IGeometry)_factory.CreateLineString(_coordinates.ToArray());
            _coordinates.Clear();
            _feature.Geometry = geometry;
            var feature = _feature;
            // Cleared before the event is raised so the next click starts a new feature.
            _feature = null;
            // Ready is true only during this one notification, so listeners can tell a completion
            // apart from a plain toggle.
            _ready = true;
            NotifyState();
            _ready = false;
            OnGeometryCompleted(new GeometryCompletedEventArgs(feature));
        }

        /// <summary>
        /// The Layer that contains the features generated
        /// </summary>
        public ILayer Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        /// <summary>
        /// The CoordinateProvider that supplies the new Coordinates
        /// </summary>
        public ICoordinateProvider CoordinateProvider
        {
            get { return _provider; }
            // The handlers are first taken off the previous provider, so only the provider
            // assigned last feeds this generator.
            set
            {
                if (_provider != null)
                {
                    _provider.CoordinateAddedEvent -= New;
                    _provider.CoordinateChangedEvent -= Change;
                    _provider.MouseScrollDownEvent -= State;
                }
                _provider = value;
                _provider.CoordinateAddedEvent += New;
                _provider.CoordinateChangedEvent += Change;
                _provider.MouseScrollDownEvent += State;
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
            _provider.CoordinateChangedEvent -= Change;
            _provider.MouseScrollDownEvent -= State;

            // After unloading the tool reports itself inactive even if it was active.
            _active = false;
            NotifyState();
        }

        private void State(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Each scroll-down flips the state, so two scrolls bring it back.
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
