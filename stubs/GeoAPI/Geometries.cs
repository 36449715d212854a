// Stand-in for GeoAPI (GeoAPI.Geometries): the geometry interfaces, Coordinate, Envelope and the
// enums that Telviren.SDK and the NetTopologySuite.Core stand-in use.
using System;
using System.Collections.Generic;

namespace GeoAPI.Geometries
{
    /// <summary>Which ordinates a reader or writer handles.</summary>
    [Flags]
    public enum Ordinates
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4,
        M = 8,
        XY = X | Y,
        XYZ = XY | Z,
        XYM = XY | M,
        XYZM = XYZ | M
    }

    public enum PrecisionModels
    {
        Floating = 0,
        FloatingSingle = 1,
        Fixed = 2
    }

    /// <summary>A position; Z is NaN when the coordinate has no height.</summary>
    [Serializable]
    public class Coordinate : IComparable<Coordinate>
    {
        public double X;
        public double Y;
        public double Z;

        public Coordinate() : this(0, 0, double.NaN) { }
        public Coordinate(double x, double y) : this(x, y, double.NaN) { }
        public Coordinate(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Coordinate(Coordinate c) : this(c.X, c.Y, c.Z) { }

        /// <summary>Planar distance in X and Y.</summary>
        public double Distance(Coordinate c)
        {
            double dx = X - c.X, dy = Y - c.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public bool Equals2D(Coordinate c) { return X == c.X && Y == c.Y; }

        public int CompareTo(Coordinate other)
        {
            if (X != other.X) return X < other.X ? -1 : 1;
            if (Y != other.Y) return Y < other.Y ? -1 : 1;
            return 0;
        }

        public override bool Equals(object obj) { var c = obj as Coordinate; return c != null && Equals2D(c); }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
        public override string ToString() { return "(" + X + ", " + Y + ", " + Z + ")"; }
    }

    /// <summary>An axis-aligned box; a new Envelope() is null (contains nothing) until expanded.</summary>
    [Serializable]
    public class Envelope
    {
        public Envelope() { SetToNull(); }

        public Envelope(double x1, double x2, double y1, double y2)
        {
            MinX = Math.Min(x1, x2); MaxX = Math.Max(x1, x2);
            MinY = Math.Min(y1, y2); MaxY = Math.Max(y1, y2);
        }

        public Envelope(Coordinate p1, Coordinate p2) : this(p1.X, p2.X, p1.Y, p2.Y) { }

        public double MinX { get; private set; }
        public double MaxX { get; private set; }
        public double MinY { get; private set; }
        public double MaxY { get; private set; }
        public bool IsNull { get { return MaxX < MinX; } }
        public double Width { get { return IsNull ? 0 : MaxX - MinX; } }
        public double Height { get { return IsNull ? 0 : MaxY - MinY; } }
        public Coordinate Centre { get { return IsNull ? null : new Coordinate((MinX + MaxX) / 2, (MinY + MaxY) / 2); } }

        public void SetToNull() { MinX = 0; MaxX = -1; MinY = 0; MaxY = -1; }

        public void ExpandToInclude(double x, double y)
        {
            if (IsNull) { MinX = MaxX = x; MinY = MaxY = y; return; }
            MinX = Math.Min(MinX, x); MaxX = Math.Max(MaxX, x);
            MinY = Math.Min(MinY, y); MaxY = Math.Max(MaxY, y);
        }

        public void ExpandToInclude(Coordinate c) { ExpandToInclude(c.X, c.Y); }

        public void ExpandToInclude(Envelope other)
        {
            if (other.IsNull) return;
            ExpandToInclude(other.MinX, other.MinY);
            ExpandToInclude(other.MaxX, other.MaxY);
        }

        public bool Contains(double x, double y)
        {
            return !IsNull && x >= MinX && x <= MaxX && y >= MinY && y <= MaxY;
        }

        public bool Contains(Coordinate c) { return Contains(c.X, c.Y); }

        public bool Intersects(Envelope other)
        {
            return !IsNull && !other.IsNull && other.MinX <= MaxX && other.MaxX >= MinX && other.MinY <= MaxY && other.MaxY >= MinY;
        }

        public override string ToString() { return "Env[" + MinX + " : " + MaxX + ", " + MinY + " : " + MaxY + "]"; }
    }

    public interface IPrecisionModel
    {
        PrecisionModels PrecisionModelType { get; }
        double Scale { get; }
        double MakePrecise(double val);
    }

    /// <summary>
    /// GeoAPI's ICoordinateSequence also has members such as GetX, GetY and GetOrdinate, which this
    /// stub does not declare.
    /// </summary>
    public interface ICoordinateSequence
    {
        int Count { get; }
        int Dimension { get; }
        Coordinate GetCoordinate(int i);
        Coordinate[] ToCoordinateArray();
    }

    public interface ICoordinateSequenceFactory
    {
        ICoordinateSequence Create(Coordinate[] coordinates);
    }

    /// <summary>
    /// Declares a subset of GeoAPI's IGeometry, which also has members such as Area, Length,
    /// Intersects, Union and Within.
    /// </summary>
    public interface IGeometry : IComparable, IComparable<IGeometry>
    {
        IGeometryFactory Factory { get; }
        int SRID { get; set; }
        string GeometryType { get; }
        Coordinate Coordinate { get; }
        Coordinate[] Coordinates { get; }
        int NumPoints { get; }
        bool IsEmpty { get; }
        IGeometry Envelope { get; }
        Envelope EnvelopeInternal { get; }
        string AsText();
        byte[] AsBinary();
        IGeometry ConvexHull();
        IGeometry Buffer(double distance);
        double Distance(IGeometry g);
        bool Equals(IGeometry g);
    }

    public interface IPoint : IGeometry
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
    }

    public interface ILineString : IGeometry
    {
        ICoordinateSequence CoordinateSequence { get; }
    }

    public interface ILinearRing : ILineString { }

    public interface IPolygon : IGeometry
    {
        ILinearRing Shell { get; }
        ILinearRing[] Holes { get; }
    }

    public interface IGeometryCollection : IGeometry
    {
        IGeometry[] Geometries { get; }
        int NumGeometries { get; }
    }

    public interface IMultiPoint : IGeometryCollection { }
    public interface IMultiLineString : IGeometryCollection { }
    public interface IMultiPolygon : IGeometryCollection { }

    public interface IGeometryFactory
    {
        ICoordinateSequenceFactory CoordinateSequenceFactory { get; }
        IPrecisionModel PrecisionModel { get; }
        int SRID { get; }
        IGeometry CreateGeometry(IGeometry g);
        IGeometryCollection CreateGeometryCollection(IGeometry[] geometries);
        ILineString CreateLineString(ICoordinateSequence coordinates);
        ILineString CreateLineString(Coordinate[] coordinates);
        ILinearRing CreateLinearRing(ICoordinateSequence coordinates);
        ILinearRing CreateLinearRing(Coordinate[] coordinates);
        IMultiLineString CreateMultiLineString(ILineString[] lineStrings);
        IMultiPoint CreateMultiPoint(ICoordinateSequence coordinates);
        IMultiPoint CreateMultiPoint(IPoint[] points);
        IMultiPoint CreateMultiPoint(Coordinate[] coordinates);
        IMultiPolygon CreateMultiPolygon(IPolygon[] polygons);
        IPoint CreatePoint(ICoordinateSequence coordinates);
        IPoint CreatePoint(Coordinate coordinate);
        IPolygon CreatePolygon(ILinearRing shell, ILinearRing[] holes);
        IPolygon CreatePolygon(ILinearRing shell);
        IPolygon CreatePolygon(Coordinate[] coordinates);
        IPolygon CreatePolygon(ICoordinateSequence coordinates);
        IGeometry ToGeometry(Envelope envelopeInternal);
        IGeometry BuildGeometry(ICollection<IGeometry> geomList);
    }
}

namespace GeoAPI.Operation.Buffer
{
    /// <summary>End of a buffered line.</summary>
    public enum EndCapStyle
    {
        Round = 1,
        Flat = 2,
        Square = 3
    }
}
