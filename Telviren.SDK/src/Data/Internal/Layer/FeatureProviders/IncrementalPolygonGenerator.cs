/*
 * Builds a polygon feature one click at a time, with a preview that follows the pointer until the
 * provider's geometry-ready event or a call to GeometryComplete closes it. New keeps the fixed
 * points plus one trailing entry for the pointer, and Change moves that entry. Update redraws the
 * shared _feature from the list as a line below three entries and as a closed ring from three on.
 * Completion turns the list into the final geometry, hands the feature off through
 * GeometryCompleted and clears the list, so the next click starts a new feature.
 */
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
    public class IncrementalPolygonGenerator : GeometryBuilderBase, IGeometryBuilder, ICoordinateProviderObserver, IHasActiveState
    {
        #region Privates

        private bool _active = true;
        private IGeometryFactory _factory = new GeometryFactoryInternal();
        private List<Coordinate> _coordinates = new List<Coordinate>();
        private ILayer _layer;
        private bool _ready;
        private ICoordinateProvider _provider;

        #region Events

        public event ActiveStateChangedEventHandler ActiveStateChanged;

        #endregion

        #endregion

        public IncrementalPolygonGenerator() { }

        /// <summary>
        /// Stores the layer and provider but subscribes only Change. New, the geometry-ready
        /// handler and scroll toggling are attached only by the CoordinateProvider setter, which
        /// also removes this subscription before adding its own.
        /// </summary>
        public IncrementalPolygonGenerator(ICoordinateProvider provider, ILayer layer)
        {
            _layer = layer;
            _provider = provider;
            _provider.CoordinateChangedEvent += Change;
        }

        #region Internal Event Handlers

        private void New(object sender, ICoordinateAddedEventArgs args)
        {
            if (!_active) return;
            var x = args.Coordinate;

            var newFeature = _coordinates.Count == 0;
            var coordinate = new Coordinate(x.X, x.Y, x.Z);

            // The last entry always stands for the pointer: a first click a gives [a, a], and a
            // later click b overwrites the pointer slot and appends a new one, giving [a, b, b].
            if (_coordinates.Count > 0)
                _coordinates[_coordinates.Count - 1] = coordinate;
            else
                _coordinates.Add(coordinate);

            _coordinates.Add(coordinate);

            // Only the first click creates and adds the feature; later clicks do not redraw here,
            // so the preview catches up on the next Change.
            if (newFeature)
            {
                _feature = new Feature();
                _feature.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                _feature.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                _feature.Attributes.Add(new LineWidthAttribute(2));
                _feature.Attributes.Add(new PointSizeAttribute(5));
                Update();
                if (_layer != null)
                    _layer.Features.Add(_feature);
            }
        }

        private void Change(object sender, ICoordinateChangedEventArgs args)
        {
            if (!_active) return;
            var x = args.Coordinate;

            if (_coordinates.Count <= 0) return;
            // The list is non-empty only after New has created _feature, so Update has a feature
            // to set.
            _coordinates[_coordinates.Count - 1] = new Coordinate(x.X, x.Y, x.Z);

            Update();
        }

        #endregion

        /// <summary>
        /// Method should be called when geometry is Completed
        /// </summary>
        public void GeometryComplete()
        {
            GeometryComplete(this, null);
        }

        public void GeometryComplete(object sender, IGeometryReadyEventArgs args)
        {
            // A started feature always has at least two entries, so an empty list does nothing
            // here.
            if (_active && _coordinates.Count > 1)
            {
                IGeometry geometry;
                // The final entry is the pointer slot, so it is replaced by the first point to
                // close the ring: [a, b, c, m] becomes [a, b, c, a]. With two or three entries
                // only the first two are kept, so [a, b, m] ends as the line a-b and [a, m] as
                // a-m.
                if (_coordinates.Count > 3)
                {
                    var c = _coordinates.ToArray();
                    c[c.Count() - 1] = c[0];
                    geometry = new Polygon(_factory.CreateLinearRing(c), _factory);
                }
                else
                {
                    geometry = (IGeometry)_factory.CreateLineString(_coordinates.Take(2).ToArray());
                }
                var feature = _feature;
                _feature.Geometry = geometry;
                // Clearing _feature and the list makes the next New start a separate feature
                // instead of extending this one.
                _feature = null;
                _coordinates.Clear();
                // Ready is raised only around this NotifyState call, before GeometryCompleted
                // fires.
                _ready = true;
                NotifyState();
                _ready = false;
                OnGeometryCompleted(new GeometryCompletedEventArgs(feature));
            }
        }

        private void Update()
        {
            IGeometry geometry;
            // The preview includes the pointer entry and closes by appending the first point: [a,
            // b, m] draws the ring a-b-m-a, while [a, m] is drawn as an open line.
            if (_coordinates.Count > 2)
            {
                var newCoordinates = new List<Coordinate>(_coordinates);
                newCoordinates.Add(_coordinates.First());
                geometry = new Polygon(_factory.CreateLinearRing(newCoordinates.ToArray()), _factory);
            }
            else
            {
                geometry = (IGeometry)_factory.CreateLineString(_coordinates.ToArray());
            }
            _feature.Geometry = geometry;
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
                // The handlers are first taken off the previous provider, including the Change
                // handler that the two-argument constructor added, so only the provider assigned
                // last feeds this generator.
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
            // Inactive also makes the public GeometryComplete do nothing.
            _active = false;
            NotifyState();
        }

        /// <summary>
        /// Each scroll-down switches between drawing and ignoring input, and an unfinished shape
        /// stays as it is while inactive.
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
