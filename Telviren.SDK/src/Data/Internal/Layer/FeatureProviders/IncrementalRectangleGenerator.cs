/*
 * Builds a rectangle feature from three clicks supplied by a coordinate provider and redraws it as
 * the cursor moves. Added coordinates go to New, which starts a feature on the first click and
 * finishes it on the third. Changed coordinates go to Change, which writes the cursor into the
 * next free slot of _basePoints. Update derives the remaining corners from those slots and
 * replaces the feature geometry, as a line while one point is fixed and as a closed polygon after
 * that. A mouse scroll down toggles whether the generator reacts at all, and ActiveStateChanged
 * reports each change of state.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Geometries;
using ICoordinate = Telviren.SDK.Interfaces.Geometries.ICoordinate;
using ICoordinateProvider = Telviren.SDK.Interfaces.ICoordinateProvider;
using ICoordinateProviderObserver = Telviren.SDK.Interfaces.ICoordinateProviderObserver;
using IFeature = Telviren.SDK.Interfaces.IFeature;
using IGeometry = Telviren.SDK.Interfaces.Geometries.IGeometry;
using IGeometryBuilder = Telviren.SDK.Interfaces.IGeometryBuilder;
using ILayer = Telviren.SDK.Interfaces.ILayer;


namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders
{
    public class IncrementalRectangleGenerator : GeometryBuilderBase, IGeometryBuilder, ICoordinateProviderObserver, Telviren.SDK.Interfaces.IHasActiveState
    {
        private bool _active = true;
        private bool _ready = true;
        private IGeometryFactory _factory = new GeometryFactoryInternal();
        private ILayer _layer = null;
        private ICoordinateProvider _provider = null;
        /// <summary>
        /// Holds the clicks of the rectangle in progress; its count chooses both the slot the
        /// cursor writes and the geometry Update builds.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> _coordinates = new System.Collections.Generic.List<Coordinate>();
        /// <summary>
        /// Five slots so the ring closes on itself: slots 0 and 4 hold the first click, and slot 1
        /// is set to it as well until the cursor moves it.
        /// </summary>
        private Coordinate[] _basePoints = new Coordinate[5];

        public event Telviren.SDK.Interfaces.ActiveStateChangedEventHandler ActiveStateChanged;

        private void New(object sender, Telviren.SDK.Interfaces.Events.ICoordinateAddedEventArgs args)
        {
            try
            {
                if (_active)
                {
                    ICoordinate newCoordinate = args.Coordinate;
                    Coordinate nc = new Coordinate(newCoordinate.X, newCoordinate.Y, newCoordinate.Z);
                    _coordinates.Add(nc);
                    // Only the first and third clicks do work here. The second click just fixes
                    // slot 1 at the last cursor position Change wrote, so the first side runs from
                    // the first click to that point.
                    switch (_coordinates.Count)
                    {
                        case 1:
                            {
                                _feature = new Feature();
                                _basePoints[0] = nc;
                                _basePoints[1] = nc;
                                _basePoints[4] = nc;
                                Update();
                                if (_layer == null)
                                {
                                    // The exception is caught below and written to the console, so
                                    // the new feature is then not added to any layer.
                                    throw new Exception("Layer is null");
                                }
                                _layer.Features.Add(_feature);
                                break;
                            }
                        case 3:
                            {
                                _basePoints[2] = nc;
                                GeometryComplete();
                                break;
                            }
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("Exception occured" + err);
            }
        }

        private void Change(object sender, Telviren.SDK.Interfaces.Events.ICoordinateChangedEventArgs args)
        {
            if (_active)
            {
                ICoordinate newCoordinate = args.Coordinate;
                if (_coordinates.Count == 0)
                {
                    return;
                }
                // With one click the cursor moves slot 1, and with two clicks it moves slot 2.
                // After the third click GeometryComplete clears the list, so moves return early
                // until a new first click.
                _basePoints[_coordinates.Count] = new Coordinate(newCoordinate.X, newCoordinate.Y, newCoordinate.Z);
                Update();
            }
        }

        public void GeometryComplete()
        {
            if (_active)
            {
                Update();
                _coordinates.Clear();
                IFeature feature = _feature;
                _feature = null;
                _ready = true;
                NotifyState();
                // After the first completion, Ready is true only in the notification raised just
                // above; every later notification reports false.
                _ready = false;
                OnGeometryCompleted(new Telviren.SDK.Interfaces.GeometryCompletedEventArgs(feature));
            }
        }

        private void Update()
        {
            try
            {
                IGeometry geo = null;
                if (_coordinates.Count >= 2)
                {
                    // Square the cursor corner against the first side, then set the corner opposite it.
                    double sideX = _basePoints[1].X - _basePoints[0].X, sideY = _basePoints[1].Y - _basePoints[0].Y;
                    double lengthSq = sideX * sideX + sideY * sideY;
                    // When the first two points coincide, lengthSq is zero, so along is zero and
                    // slot 2 stays at the cursor.
                    double along = lengthSq == 0 ? 0 : ((_basePoints[2].X - _basePoints[1].X) * sideX + (_basePoints[2].Y - _basePoints[1].Y) * sideY) / lengthSq;
                    // Example: first click (0,0), second (4,0), cursor (6,3). Then side is (4,0)
                    // and lengthSq is 16; the cursor offset from slot 1 is (2,3) with dot product
                    // 8, so along is 0.5 and slot 2 becomes (4,3). Slot 3 becomes (0,3), giving
                    // the ring (0,0),(4,0),(4,3),(0,3),(0,0).
                    _basePoints[2] = new Coordinate(_basePoints[2].X - along * sideX, _basePoints[2].Y - along * sideY, _basePoints[2].Z);
                    _basePoints[3] = new Coordinate(_basePoints[0].X + _basePoints[2].X - _basePoints[1].X, _basePoints[0].Y + _basePoints[2].Y - _basePoints[1].Y, _basePoints[0].Z);
                }
                double mousePositionY = _basePoints[_coordinates.Count].Y;
                switch (_coordinates.Count)
                {

                    case 1:
                        {
                            // Only slots 0 and 1 are used, giving the first side from the click to
                            // the cursor.
                            geo = (IGeometry)_factory.CreateLineString(_basePoints.Take(2).ToArray());
                            break;
                        }
                    case 2:
                    // A count of 3 is reached only on the third click, where GeometryComplete
                    // calls Update once more before clearing the list.
                    case 3:
                        {
                            geo = new Polygon(_factory.CreateLinearRing(_basePoints), _factory);
                            break;
                        }
                }
                if (geo != null)
                {
                    _feature.Geometry = geo;
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("Update" + err);
            }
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

        public ICoordinateProvider CoordinateProvider
        {
            get
            {
                return _provider;
            }
            // The handlers are first taken off the previous provider, so only the provider
            // assigned last feeds this generator; assigning null throws.
            set
            {
                if (_provider != null)
                {
                    _provider.CoordinateChangedEvent -= Change;
                    _provider.CoordinateAddedEvent -= New;
                    _provider.MouseScrollDownEvent -= State;
                }
                _provider = value;
                _provider.CoordinateChangedEvent += Change;
                _provider.CoordinateAddedEvent += New;
                _provider.MouseScrollDownEvent += State;
                // Observers learn the current state as soon as a provider is attached.
                NotifyState();
            }
        }

        private Coordinate RePlace(Coordinate point, Coordinate origin, double angle)
        {
            return null;
        }

        private double GetAngleRad(Coordinate lhs, Coordinate rhs)
        {
            var tangent = rhs.Y - lhs.Y;
            var relation = rhs.X - lhs.X;

            return System.Math.Atan(tangent / relation);
        }

        private double GetDistance(Coordinate lhs, Coordinate rhs)
        {
            var sideY = rhs.Y - lhs.Y;
            var sideX = rhs.X - lhs.X;
            return System.Math.Sqrt(sideY * sideY + sideX * sideX);
        }


        /// <summary>
        /// Detaches from the provider and reports the generator as inactive; with no provider
        /// assigned it does nothing, not even a notification.
        /// </summary>
        public void Unload()
        {
            if (_provider != null)
            {
                _provider.CoordinateChangedEvent -= Change;
                _provider.CoordinateAddedEvent -= New;
                _provider.MouseScrollDownEvent -= State;
                _active = false;
                NotifyState();
            }
        }

        private void State(object sender, MouseEventArgs e)
        {
            // Each scroll-down flips the state, so a second scroll re-enables the generator. While
            // it is inactive, New, Change and GeometryComplete ignore their input.
            _active = !_active;
            NotifyState();
        }

        private void NotifyState()
        {
            if (ActiveStateChanged != null)
            {
                ActiveStateChanged(this, new Telviren.SDK.Data.Events.ActiveStateChangedEvent() { Active = _active, Ready = _ready });
            }
        }
    }
}
