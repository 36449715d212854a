// Stand-in for NetTopologySuite 1.x: converts between the 1.x geometries of this assembly and the
// served NetTopologySuite 2.x, which does the geometry work.
extern alias NTS2;
using System;
using System.Linq;
using GeoAPI.Geometries;
using N2 = NTS2::NetTopologySuite.Geometries;

namespace NetTopologySuite
{
    internal static class Nts2
    {
        internal static readonly N2.GeometryFactory Factory = new N2.GeometryFactory();

        internal static N2.Coordinate To(Coordinate c)
        {
            return double.IsNaN(c.Z) ? new N2.Coordinate(c.X, c.Y) : new N2.CoordinateZ(c.X, c.Y, c.Z);
        }

        internal static Coordinate From(N2.Coordinate c, bool keepZ)
        {
            return new Coordinate(c.X, c.Y, keepZ ? c.Z : double.NaN);
        }

        private static N2.Coordinate[] To(Coordinate[] cs) { return cs.Select(To).ToArray(); }

        internal static N2.Geometry To(IGeometry g)
        {
            if (g == null) throw new ArgumentNullException(nameof(g));
            N2.Geometry r;
            if (g is IPoint) r = g.IsEmpty ? Factory.CreatePoint() : Factory.CreatePoint(To(g.Coordinate));
            else if (g is ILinearRing) r = Factory.CreateLinearRing(To(g.Coordinates));
            else if (g is ILineString) r = Factory.CreateLineString(To(g.Coordinates));
            else if (g is IPolygon p) r = Factory.CreatePolygon((N2.LinearRing)To(p.Shell), p.Holes.Select(h => (N2.LinearRing)To(h)).ToArray());
            else if (g is IMultiPoint mp) r = Factory.CreateMultiPoint(mp.Geometries.Select(x => (N2.Point)To(x)).ToArray());
            else if (g is IMultiLineString ml) r = Factory.CreateMultiLineString(ml.Geometries.Select(x => (N2.LineString)To(x)).ToArray());
            else if (g is IMultiPolygon mpo) r = Factory.CreateMultiPolygon(mpo.Geometries.Select(x => (N2.Polygon)To(x)).ToArray());
            else if (g is IGeometryCollection gc) r = Factory.CreateGeometryCollection(gc.Geometries.Select(To).ToArray());
            else throw new NotSupportedException(g.GetType().Name);
            r.SRID = g.SRID;
            return r;
        }

        /// <summary>Rebuilds a 2.x geometry through a 1.x factory, so that factory's own classes come out.</summary>
        internal static IGeometry From(N2.Geometry g, IGeometryFactory f, bool keepZ = true)
        {
            Func<N2.Coordinate[], Coordinate[]> cs = a => a.Select(c => From(c, keepZ)).ToArray();
            IGeometry r;
            switch (g)
            {
                case N2.Point p: r = p.IsEmpty ? f.CreatePoint((Coordinate)null) : f.CreatePoint(From(p.Coordinate, keepZ)); break;
                case N2.LinearRing lr: r = f.CreateLinearRing(cs(lr.Coordinates)); break;
                case N2.LineString ls: r = f.CreateLineString(cs(ls.Coordinates)); break;
                case N2.Polygon po:
                    r = f.CreatePolygon(f.CreateLinearRing(cs(po.Shell.Coordinates)),
                        po.Holes.Select(h => f.CreateLinearRing(cs(h.Coordinates))).ToArray());
                    break;
                case N2.MultiPoint mp: r = f.CreateMultiPoint(mp.Geometries.Select(x => (IPoint)From(x, f, keepZ)).ToArray()); break;
                case N2.MultiLineString ml: r = f.CreateMultiLineString(ml.Geometries.Select(x => (ILineString)From(x, f, keepZ)).ToArray()); break;
                case N2.MultiPolygon mpo: r = f.CreateMultiPolygon(mpo.Geometries.Select(x => (IPolygon)From(x, f, keepZ)).ToArray()); break;
                case N2.GeometryCollection gc: r = f.CreateGeometryCollection(gc.Geometries.Select(x => From(x, f, keepZ)).ToArray()); break;
                default: throw new NotSupportedException(g.GeometryType);
            }
            r.SRID = g.SRID;
            return r;
        }
    }
}
