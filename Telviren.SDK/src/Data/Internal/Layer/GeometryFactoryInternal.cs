using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using GeometryFactory = NetTopologySuite.Geometries.GeometryFactory;

namespace Telviren.SDK.Data.Internal.Layer
{
    /// <summary>
    /// Geometry factory that passes itself as the owning factory to new geometries, so created
    /// shapes are linked to this factory rather than the wrapped NetTopologySuite one.
    /// </summary>
    public class GeometryFactoryInternal : IGeometryFactory
    {
        private GeometryFactory _defaultFactory;

        public GeometryFactoryInternal()
        {
            _defaultFactory = new GeometryFactory();
        }

        public GeometryFactoryInternal(int srid)
        {
            // Floating precision keeps full double coordinates; only the SRID differs from the
            // default constructor.
            _defaultFactory = new GeometryFactory(new PrecisionModel(PrecisionModels.Floating), srid);
        }

        public GeometryFactoryInternal(IPrecisionModel precisionModel, int srid, ICoordinateSequenceFactory coordinateSequenceFactory)
        {
            _defaultFactory = new GeometryFactory(precisionModel, srid, coordinateSequenceFactory);
        }

        /// <summary>
        /// Returns the CoordinateSequenceFactory created by this factory
        /// </summary>
        public ICoordinateSequenceFactory CoordinateSequenceFactory
        {
            get
            {
                return _defaultFactory.CoordinateSequenceFactory;
            }
        }

        /// <summary>
        /// Creates a copy of the given Geometry.
        /// </summary>
        /// <param name="g">A Geometry.</param>
        /// <returns></returns>
        public IGeometry CreateGeometry(IGeometry g)
        {
            return _defaultFactory.CreateGeometry(g);
        }

        /// <summary>
        /// Creates GeometryCollection with the given geometries
        /// </summary>
        /// <param name="geometries"></param>
        /// <returns></returns>
        public IGeometryCollection CreateGeometryCollection(IGeometry[] geometries)
        {
            return _defaultFactory.CreateGeometryCollection(geometries);
        }

        /// <summary>
        /// Creates LineString using the given coordinates
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public ILineString CreateLineString(ICoordinateSequence coordinates)
        {
            // A null sequence is passed through; how LineString handles it depends on
            // NetTopologySuite.
            return new LineString(coordinates, this);
        }

        /// <summary>
        /// Creates LineString using the given coordinates
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public ILineString CreateLineString(Coordinate[] coordinates)
        {
            return CreateLineString(coordinates != null ? CoordinateSequenceFactory.Create(coordinates) : null);
        }

        /// <summary>
        /// Creates LinearRing using the given coordinates
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public ILinearRing CreateLinearRing(ICoordinateSequence coordinates)
        {
            return new LinearRing(coordinates, this);
        }

        /// <summary>
        /// Creates LinearRing using the given coordinates
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public ILinearRing CreateLinearRing(Coordinate[] coordinates)
        {
            return CreateLinearRing(coordinates != null ? CoordinateSequenceFactory.Create(coordinates) : null);
        }

        /// <summary>
        /// Creates MultiLineString using LineStrings
        /// </summary>
        /// <param name="lineStrings"></param>
        /// <returns></returns>
        public IMultiLineString CreateMultiLineString(ILineString[] lineStrings)
        {
            // Like the other methods, this one passes this factory, so the result uses
            // this factory's SRID and precision model.
            return new MultiLineString(lineStrings, this);
        }

        /// <summary>
        /// Creates MultiPoint using the given coordinates
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public IMultiPoint CreateMultiPoint(ICoordinateSequence coordinates)
        {
            if (coordinates == null)
            {
                // Null input becomes an empty sequence, which gives an empty MultiPoint rather
                // than an exception.
                coordinates = CoordinateSequenceFactory.Create(new Coordinate[] { });
            }

            var points = new List<IPoint>();
            for (var i = 0; i < coordinates.Count; i++)
            {
                points.Add(CreatePoint(coordinates.GetCoordinate(i)));
            }
            return CreateMultiPoint(points.ToArray());
        }

        /// <summary>
        /// Creates MultiPoint using the given points
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public IMultiPoint CreateMultiPoint(IPoint[] points)
        {
            return new NetTopologySuite.Geometries.MultiPoint(points, this);
        }

        /// <summary>
        /// Creates MultiPoint using the given coordinates
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public IMultiPoint CreateMultiPoint(Coordinate[] coordinates)
        {
            return CreateMultiPoint(coordinates != null ? CoordinateSequenceFactory.Create(coordinates) : null);
        }

        /// <summary>
        /// Creates MultiPolygon using the given Polygons
        /// </summary>
        /// <param name="polygons"></param>
        /// <returns></returns>
        public IMultiPolygon CreateMultiPolygon(IPolygon[] polygons)
        {
            return new MultiPolygon(polygons, this);
        }

        /// <summary>
        /// Creates a Point using the given CoordinateSequence
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public IPoint CreatePoint(ICoordinateSequence coordinates)
        {
            return new Point(coordinates, this);
        }

        /// <summary>
        /// Creates a Point using the given Coordinate
        /// </summary>
        /// <param name="coordinate"></param>
        /// <returns></returns>
        public IPoint CreatePoint(Coordinate coordinate)
        {
            return CreatePoint(coordinate != null ? CoordinateSequenceFactory.Create(new Coordinate[] { coordinate }) : null);
        }

        /// <summary>
        /// Creates a Polygon using the given shell and holes
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="holes"></param>
        /// <returns></returns>
        public IPolygon CreatePolygon(ILinearRing shell, ILinearRing[] holes)
        {
            return new Polygon(shell, holes, this);
        }

        /// <summary>
        /// Returns the PrecisionModel that Geometries created by this factory will be associated with.
        /// </summary>
        public IPrecisionModel PrecisionModel { get { return _defaultFactory.PrecisionModel; } }

        /// <summary>
        /// Gets the spatial reference ID associated with this factory.
        /// </summary>
        public int SRID { get { return _defaultFactory.SRID; } }

        public IGeometry ToGeometry(Envelope envelopeInternal)
        {
            return _defaultFactory.ToGeometry(envelopeInternal);
        }

        public IGeometry BuildGeometry(ICollection<IGeometry> geomList)
        {
            return _defaultFactory.BuildGeometry(geomList);
        }

        public IPolygon CreatePolygon(ILinearRing shell)
        {
            return new Polygon(shell, this);
        }

        public IPolygon CreatePolygon(Coordinate[] coordinates)
        {
            // Builds through the wrapped factory and keeps only its shell, so the new polygon
            // belongs to this factory. Any holes are dropped.
            return new Polygon(_defaultFactory.CreatePolygon(coordinates).Shell, this);
        }

        public IPolygon CreatePolygon(ICoordinateSequence coordinates)
        {
            return new Polygon(_defaultFactory.CreatePolygon(coordinates).Shell, this);
        }
    }
}
