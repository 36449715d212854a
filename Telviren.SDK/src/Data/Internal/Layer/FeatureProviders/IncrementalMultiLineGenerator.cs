using System;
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
    /// Generates a MultiLine String by constantly taking the last coordinate and form a line using it, new points are also added so each second point
    /// the previous is also the last one.
    /// </summary>
    /// <example>
    /// a, b, c, d, e
    /// would turn into
    /// a-b, b-c, c-d, d-e, e-*-Where the asterisk is the last position of the mouse  
    /// </example>
    public class IncrementalMultiLineGenerator : GeometryBuilderBase, IGeometryBuilder, ICoordinateProviderObserver, IHasActiveState
    {
        #region Privates

        /// <summary>
        /// True if the geometry can be drawn
        /// </summary>
        private bool _active = true;

        /// <summary>
        /// Geometry factory
        /// </summary>
        private IGeometryFactory _factory = new GeometryFactoryInternal();

        /// <summary>
        /// Collection of line strings that will compose the multi line string
        /// </summary>
        private List<LineString> _lines = new List<LineString>();

        /// <summary>
        /// Collection of coordinates for detection of lines
        /// </summary>
        private List<Coordinate> _coordinates = new List<Coordinate>();

        /// <summary>
        /// Layer
        /// </summary>
        private ILayer _layer;

        private bool _ready;
        private ICoordinateProvider _provider;

        #endregion

        #region Events

        #region ActiveStateChanged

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

            // Checked before the list changes, since the list is never empty after this method.
            var newFeature = _coordinates.Count == 0;
            var coordinate = new Coordinate(x.X, x.Y, x.Z);

            // The last entry is the mouse point; the click pins it there and a copy is added as
            // the new moving end. First click a gives [a, a]; click b then gives [a, b, b].
            if (_coordinates.Count > 0)
                _coordinates[_coordinates.Count - 1] = coordinate;
            else
                _coordinates.Add(coordinate);

            _coordinates.Add(coordinate);

            if (_coordinates.Count > 2)
            {
                // Takes the two points before the moving end, so it is the segment just closed.
                // For [a, b, c, c] this is b-c.
                _lines.Add((LineString)_factory.CreateLineString(_coordinates.Skip(_coordinates.Count - 3).Take(2).ToArray())); 
            }

            if (newFeature)
            {
                // Made without geometry because Update sets it straight away.
                _feature = new Feature();
                _feature.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                _feature.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                _feature.Attributes.Add(new LineWidthAttribute(2));
                _feature.Attributes.Add(new PointSizeAttribute(5));
                Update();
                if (_layer != null) _layer.Features.Add(_feature);
            }
            else
            {
                Update();
            }
        }

        private void Change(object sender, ICoordinateChangedEventArgs args)
        {
            if (!_active) return;
            var x = args.Coordinate;

            if (_coordinates.Count <= 0) return;
            _coordinates[_coordinates.Count - 1] = new Coordinate(x.X, x.Y, x.Z);

            Update();
        }

        #endregion

        private void Update()
        {
            // Finished segments plus the live segment from the last click to the mouse. On the
            // first click this is a zero-length segment a-a.
            var lines = new List<LineString>(_lines) { (LineString)_factory.CreateLineString(_coordinates.Skip(_coordinates.Count - 2).Take(2).ToArray()) };
            _feature.Geometry = (IGeometry)_factory.CreateMultiLineString(lines.ToArray());
        }
        /// <summary>
        /// Method should be called when geometry is Completed
        /// </summary>
        public void GeometryComplete()
        {
            GeometryComplete(this, null);
        }

        private void GeometryComplete(object sender, IGeometryReadyEventArgs args)
        {
            // Does nothing until at least one segment is closed, so one click then complete leaves
            // the preview in the layer.
            if (_active && _lines != null && _lines.Count() > 0)
            {
                var feature = _feature;
                // Only closed segments go in, so the live segment to the mouse is dropped.
                var geometry = (IGeometry)_factory.CreateMultiLineString(_lines.ToArray());
                _feature.Geometry = geometry;
                _lines.Clear();
                _coordinates.Clear();
                // Ready is true only during this one notification, so listeners can tell a
                // completion apart from a plain toggle.
                _ready = true;
                NotifyState();
                _ready = false;
                OnGeometryCompleted(new GeometryCompletedEventArgs(feature));
            }
        }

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
        /// The CoordinateProvider that supplies the new points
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
                    _provider.CoordinateChangedEvent -= Change;
                    _provider.CoordinateAddedEvent -= New;
                    _provider.GeometryReadyEvent -= GeometryComplete;
                    _provider.MouseScrollDownEvent -= State;
                }
                _provider = value;
                _provider.CoordinateChangedEvent += Change;
                _provider.CoordinateAddedEvent += New;
                _provider.GeometryReadyEvent += GeometryComplete;
                _provider.MouseScrollDownEvent += State;
                // Announces the current state to listeners as soon as a provider is attached.
                NotifyState();
            }
        }

        /// <summary>
        /// Method to detach from Coordinate provider event
        /// </summary>
        public void Unload()
        {
            if (_provider == null) return;
            _provider.CoordinateChangedEvent -= Change;
            _provider.CoordinateAddedEvent -= New;
            _provider.GeometryReadyEvent -= GeometryComplete;
            _provider.MouseScrollDownEvent -= State;
            _active = false;
            NotifyState();

        }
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
