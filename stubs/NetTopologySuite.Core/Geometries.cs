// Stand-in for NetTopologySuite 1.x (NetTopologySuite.Geometries): the geometry classes over
// GeoAPI, the factory, precision model and coordinate sequences. Operations that need geometry
// algorithms (convex hull, buffer, distance, equality, order) are handed on to NetTopologySuite 2.x.
extern alias NTS2;
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Geometries
{
    public class PrecisionModel : IPrecisionModel
    {
        public PrecisionModel() : this(PrecisionModels.Floating) { }
        public PrecisionModel(PrecisionModels modelType) { PrecisionModelType = modelType; Scale = 0; }
        public PrecisionModel(double scale) { PrecisionModelType = PrecisionModels.Fixed; Scale = scale; }
        public PrecisionModel(IPrecisionModel other) { PrecisionModelType = other.PrecisionModelType; Scale = other.Scale; }

        public PrecisionModels PrecisionModelType { get; private set; }
        public double Scale { get; private set; }

        public double MakePrecise(double val)
        {
            switch (PrecisionModelType)
            {
                case PrecisionModels.FloatingSingle: return (float)val;
                case PrecisionModels.Fixed: return Math.Round(val * Scale) / Scale;
                default: return val;
            }
        }
    }

    /// <summary>Sequence over an array; it hands out the stored coordinates themselves.</summary>
    [Serializable]
    public class CoordinateArraySequence : ICoordinateSequence
    {
        private readonly Coordinate[] _coordinates;

        public CoordinateArraySequence(Coordinate[] coordinates) { _coordinates = coordinates ?? new Coordinate[0]; }

        public int Count { get { return _coordinates.Length; } }
        /// <summary>
        /// The dimension is worked out from the stored Z values: 2 when every Z is NaN (or the
        /// array is empty), otherwise 3. NetTopologySuite's CoordinateArraySequence instead reports
        /// the dimension it was created with, which is 3 by default.
        /// </summary>
        public int Dimension { get { return _coordinates.Any(c => !double.IsNaN(c.Z)) ? 3 : 2; } }
        public Coordinate GetCoordinate(int i) { return _coordinates[i]; }
        public Coordinate[] ToCoordinateArray() { return _coordinates; }
    }

    public class CoordinateArraySequenceFactory : ICoordinateSequenceFactory
    {
        public static readonly CoordinateArraySequenceFactory Instance = new CoordinateArraySequenceFactory();
        public ICoordinateSequence Create(Coordinate[] coordinates) { return new CoordinateArraySequence(coordinates); }
    }

    [Serializable]
    public abstract class Geometry : IGeometry
    {
        private readonly IGeometryFactory _factory;

        protected Geometry(IGeometryFactory factory)
        {
            _factory = factory ?? GeometryFactory.Default;
            SRID = _factory.SRID;
        }

        public IGeometryFactory Factory { get { return _factory; } }
        public int SRID { get; set; }
        public abstract string GeometryType { get; }
        public abstract Coordinate[] Coordinates { get; }
        public virtual Coordinate Coordinate { get { var c = Coordinates; return c.Length > 0 ? c[0] : null; } }
        public int NumPoints { get { return Coordinates.Length; } }
        public bool IsEmpty { get { return Coordinates.Length == 0; } }

        /// <summary>
        /// The envelope is rebuilt from every coordinate on each read, and each read gives a new
        /// Envelope. NetTopologySuite computes the envelope once and keeps it for later reads.
        /// </summary>
        public Envelope EnvelopeInternal
        {
            get
            {
                var e = new Envelope();
                foreach (var c in Coordinates) e.ExpandToInclude(c);
                return e;
            }
        }

        public IGeometry Envelope { get { var g = _factory.ToGeometry(EnvelopeInternal); g.SRID = SRID; return g; } }

        /// <summary>Writes Z values where present, without the ISO "Z" tag, as 1.x did.</summary>
        public string AsText()
        {
            var text = new IO.WKTWriter { HandleOrdinates = Ordinates.XYZ }.Write(this);
            return System.Text.RegularExpressions.Regex.Replace(text, "([A-Z]) Z ?\\(", "$1 (");
        }
        public byte[] AsBinary() { return new IO.WKBWriter().Write(this); }

        public IGeometry ConvexHull() { return FromNts2(Nts2.To(this).ConvexHull()); }
        public IGeometry Buffer(double distance) { return FromNts2(Nts2.To(this).Buffer(distance)); }
        public double Distance(IGeometry g) { return Nts2.To(this).Distance(Nts2.To(g)); }
        public bool Equals(IGeometry g) { return g != null && Nts2.To(this).EqualsTopologically(Nts2.To(g)); }
        public bool EqualsExact(IGeometry g) { return g != null && Nts2.To(this).EqualsExact(Nts2.To(g)); }
        public int CompareTo(object o) { return CompareTo(o as IGeometry); }
        public int CompareTo(IGeometry g) { return Nts2.To(this).CompareTo(Nts2.To(g)); }

        private IGeometry FromNts2(NTS2::NetTopologySuite.Geometries.Geometry g)
        {
            var r = Nts2.From(g, _factory);
            r.SRID = SRID;
            return r;
        }

        public override string ToString() { return AsText(); }
    }

    [Serializable]
    public class Point : Geometry, IPoint
    {
        private readonly ICoordinateSequence _coordinates;

        public Point(Coordinate coordinate) : this(CoordinateArraySequenceFactory.Instance.Create(coordinate == null ? new Coordinate[0] : new[] { coordinate }), null) { }

        public Point(ICoordinateSequence coordinates, IGeometryFactory factory) : base(factory)
        {
            _coordinates = coordinates ?? CoordinateArraySequenceFactory.Instance.Create(new Coordinate[0]);
            if (_coordinates.Count > 1) throw new ArgumentException("A point has at most one coordinate.");
        }

        public override string GeometryType { get { return "Point"; } }
        public override Coordinate[] Coordinates { get { return _coordinates.ToCoordinateArray(); } }
        /// <summary>
        /// For an empty point, Coordinate is null, so X, Y and Z throw NullReferenceException here.
        /// NetTopologySuite throws ArgumentOutOfRangeException for an empty point.
        /// </summary>
        public double X { get { return Coordinate.X; } }
        public double Y { get { return Coordinate.Y; } }
        public double Z { get { return Coordinate.Z; } }
    }

    [Serializable]
    public class LineString : Geometry, ILineString
    {
        private readonly ICoordinateSequence _points;

        public LineString(Coordinate[] points) : this(CoordinateArraySequenceFactory.Instance.Create(points), null) { }

        public LineString(ICoordinateSequence points, IGeometryFactory factory) : base(factory)
        {
            _points = points ?? CoordinateArraySequenceFactory.Instance.Create(new Coordinate[0]);
            if (_points.Count == 1) throw new ArgumentException("A line needs 0 or at least 2 points.");
        }

        public override string GeometryType { get { return "LineString"; } }
        public ICoordinateSequence CoordinateSequence { get { return _points; } }
        public override Coordinate[] Coordinates { get { return _points.ToCoordinateArray(); } }
    }

    [Serializable]
    public class LinearRing : LineString, ILinearRing
    {
        public LinearRing(Coordinate[] points) : this(CoordinateArraySequenceFactory.Instance.Create(points), null) { }

        public LinearRing(ICoordinateSequence points, IGeometryFactory factory) : base(points, factory)
        {
            var c = Coordinates;
            if (c.Length > 0 && (c.Length < 4 || !c[0].Equals2D(c[c.Length - 1])))
                throw new ArgumentException("A ring must be closed and have at least 4 points.");
        }

        public override string GeometryType { get { return "LinearRing"; } }
    }

    [Serializable]
    public class Polygon : Geometry, IPolygon
    {
        public Polygon(ILinearRing shell, IGeometryFactory factory) : this(shell, null, factory) { }

        public Polygon(ILinearRing shell, ILinearRing[] holes, IGeometryFactory factory) : base(factory)
        {
            Shell = shell ?? Factory.CreateLinearRing(new Coordinate[0]);
            // The holes are not checked here. NetTopologySuite throws ArgumentException for a null
            // hole, and also for non-empty holes inside an empty shell.
            Holes = holes ?? new ILinearRing[0];
        }

        public ILinearRing Shell { get; private set; }
        public ILinearRing[] Holes { get; private set; }
        public override string GeometryType { get { return "Polygon"; } }
        public override Coordinate[] Coordinates { get { return Shell.Coordinates.Concat(Holes.SelectMany(h => h.Coordinates)).ToArray(); } }
    }

    [Serializable]
    public class GeometryCollection : Geometry, IGeometryCollection
    {
        public GeometryCollection(IGeometry[] geometries, IGeometryFactory factory) : base(factory)
        {
            // The elements are not checked here. NetTopologySuite throws ArgumentException when
            // the array holds a null geometry.
            Geometries = geometries ?? new IGeometry[0];
        }

        public IGeometry[] Geometries { get; private set; }
        public int NumGeometries { get { return Geometries.Length; } }
        public override string GeometryType { get { return "GeometryCollection"; } }
        public override Coordinate[] Coordinates { get { return Geometries.SelectMany(g => g.Coordinates).ToArray(); } }
    }

    [Serializable]
    public class MultiPoint : GeometryCollection, IMultiPoint
    {
        public MultiPoint(IPoint[] points, IGeometryFactory factory) : base(points, factory) { }
        public MultiPoint(IPoint[] points) : this(points, null) { }
        public override string GeometryType { get { return "MultiPoint"; } }
    }

    [Serializable]
    public class MultiLineString : GeometryCollection, IMultiLineString
    {
        public MultiLineString(ILineString[] lineStrings, IGeometryFactory factory) : base(lineStrings, factory) { }
        public MultiLineString(ILineString[] lineStrings) : this(lineStrings, null) { }
        public override string GeometryType { get { return "MultiLineString"; } }
    }

    [Serializable]
    public class MultiPolygon : GeometryCollection, IMultiPolygon
    {
        public MultiPolygon(IPolygon[] polygons, IGeometryFactory factory) : base(polygons, factory) { }
        public MultiPolygon(IPolygon[] polygons) : this(polygons, null) { }
        public override string GeometryType { get { return "MultiPolygon"; } }
    }

    /// <summary>Makes the plain geometry classes of this assembly.</summary>
    public class GeometryFactory : IGeometryFactory
    {
        public static readonly GeometryFactory Default = new GeometryFactory();

        public GeometryFactory() : this(new PrecisionModel(), 0) { }
        public GeometryFactory(IPrecisionModel precisionModel, int srid) : this(precisionModel, srid, CoordinateArraySequenceFactory.Instance) { }

        public GeometryFactory(IPrecisionModel precisionModel, int srid, ICoordinateSequenceFactory sequenceFactory)
        {
            PrecisionModel = precisionModel;
            SRID = srid;
            CoordinateSequenceFactory = sequenceFactory;
        }

        public ICoordinateSequenceFactory CoordinateSequenceFactory { get; private set; }
        public IPrecisionModel PrecisionModel { get; private set; }
        public int SRID { get; private set; }

        private ICoordinateSequence Seq(Coordinate[] c) { return CoordinateSequenceFactory.Create(c ?? new Coordinate[0]); }

        public IGeometry CreateGeometry(IGeometry g)
        {
            var copy = Nts2.From(Nts2.To(g), this);
            copy.SRID = g.SRID;
            return copy;
        }

        public IGeometryCollection CreateGeometryCollection(IGeometry[] geometries) { return new GeometryCollection(geometries, this); }
        public ILineString CreateLineString(ICoordinateSequence coordinates) { return new LineString(coordinates, this); }
        public ILineString CreateLineString(Coordinate[] coordinates) { return CreateLineString(Seq(coordinates)); }
        public ILinearRing CreateLinearRing(ICoordinateSequence coordinates) { return new LinearRing(coordinates, this); }
        public ILinearRing CreateLinearRing(Coordinate[] coordinates) { return CreateLinearRing(Seq(coordinates)); }
        public IMultiLineString CreateMultiLineString(ILineString[] lineStrings) { return new MultiLineString(lineStrings, this); }
        public IMultiPoint CreateMultiPoint(ICoordinateSequence coordinates) { return CreateMultiPoint(coordinates.ToCoordinateArray()); }
        public IMultiPoint CreateMultiPoint(IPoint[] points) { return new MultiPoint(points, this); }
        public IMultiPoint CreateMultiPoint(Coordinate[] coordinates) { return CreateMultiPoint((coordinates ?? new Coordinate[0]).Select(CreatePoint).ToArray()); }
        public IMultiPolygon CreateMultiPolygon(IPolygon[] polygons) { return new MultiPolygon(polygons, this); }
        public IPoint CreatePoint(ICoordinateSequence coordinates) { return new Point(coordinates, this); }
        public IPoint CreatePoint(Coordinate coordinate) { return CreatePoint(Seq(coordinate == null ? null : new[] { coordinate })); }
        public IPolygon CreatePolygon(ILinearRing shell, ILinearRing[] holes) { return new Polygon(shell, holes, this); }
        public IPolygon CreatePolygon(ILinearRing shell) { return CreatePolygon(shell, null); }
        public IPolygon CreatePolygon(Coordinate[] coordinates) { return CreatePolygon(CreateLinearRing(coordinates)); }
        public IPolygon CreatePolygon(ICoordinateSequence coordinates) { return CreatePolygon(CreateLinearRing(coordinates)); }

        /// <summary>A null envelope gives an empty point, a flat one a point or line, else a box polygon.</summary>
        public IGeometry ToGeometry(Envelope e)
        {
            if (e.IsNull) return CreatePoint((Coordinate)null);
            if (e.MinX == e.MaxX && e.MinY == e.MaxY) return CreatePoint(new Coordinate(e.MinX, e.MinY));
            if (e.MinX == e.MaxX || e.MinY == e.MaxY)
                return CreateLineString(new[] { new Coordinate(e.MinX, e.MinY), new Coordinate(e.MaxX, e.MaxY) });
            return CreatePolygon(new[]
            {
                new Coordinate(e.MinX, e.MinY), new Coordinate(e.MinX, e.MaxY), new Coordinate(e.MaxX, e.MaxY),
                new Coordinate(e.MaxX, e.MinY), new Coordinate(e.MinX, e.MinY)
            });
        }

        /// <summary>One geometry as itself, several of one kind as the matching multi-geometry, else a collection.</summary>
        public IGeometry BuildGeometry(ICollection<IGeometry> geomList)
        {
            var list = geomList.ToList();
            if (list.Count == 1) return list[0];
            if (list.Count > 0 && list.All(g => g is IPoint)) return CreateMultiPoint(list.Cast<IPoint>().ToArray());
            // ILineString also matches LinearRing, so here a list that mixes lines and rings
            // becomes a MultiLineString. NetTopologySuite compares exact classes and gives a
            // GeometryCollection for such a mix.
            if (list.Count > 0 && list.All(g => g is ILineString)) return CreateMultiLineString(list.Cast<ILineString>().ToArray());
            if (list.Count > 0 && list.All(g => g is IPolygon)) return CreateMultiPolygon(list.Cast<IPolygon>().ToArray());
            return CreateGeometryCollection(list.ToArray());
        }
    }
}
