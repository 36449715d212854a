/*
 * A NetTopologySuite line string that also implements the SDK geometry interfaces, adding WKT and
 * WKB output and wrapped coordinates. Each shorter ToWkt or ToWkb overload fills the missing flags
 * with false and ends in the three-flag form, which builds a new writer on every call.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Internal.Converters;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal.Layer
{
    public class LineString : NetTopologySuite.Geometries.LineString, IGeometryInternal, ILineString
    {
        public LineString(GeoAPI.Geometries.Coordinate[] points) : base(points)
        {
        }

        public LineString(GeoAPI.Geometries.ICoordinateSequence coordinates, GeoAPI.Geometries.IGeometryFactory factory)
            : base(coordinates, factory)
        {
        }

        public string ToWkt()
        {
            return ToWkt(false, false, false);
        }

        public string ToWkt(bool EmitZ)
        {
            return ToWkt(EmitZ, false, false);
        }

        public string ToWkt(bool EmitZ, bool EmitSRID)
        {
            return ToWkt(EmitZ, EmitSRID, false);
        }

        /// <summary>
        /// X and Y are always written; Z and M are added only when their flags are set, and the
        /// SRID only when EmitSRID is true. For example, ToWkt(true) becomes ToWkt(true, false,
        /// false) and writes XY plus Z.
        /// </summary>
        public string ToWkt(bool EmitZ, bool EmitSRID, bool EmitM)
        {
            var wktWriter = new NetTopologySuite.IO.WKTWriter();
            var zCoords = EmitZ ? GeoAPI.Geometries.Ordinates.Z : GeoAPI.Geometries.Ordinates.None;
            var mCoords = EmitM ? GeoAPI.Geometries.Ordinates.M : GeoAPI.Geometries.Ordinates.None;
            wktWriter.HandleOrdinates = GeoAPI.Geometries.Ordinates.XY | zCoords | mCoords;
            wktWriter.HandleSRID = EmitSRID;
            return wktWriter.Write(this);
        }

        public byte[] ToWkb()
        {
            return ToWkb(false, false, false);
        }

        public byte[] ToWkb(bool EmitZ)
        {
            return ToWkb(EmitZ, false, false);
        }

        public byte[] ToWkb(bool EmitZ, bool EmitSRID)
        {
            return ToWkb(EmitZ, EmitSRID, false);
        }

        /// <summary>
        /// Follows the same ordinate and SRID rules as ToWkt but gives binary output; a fresh
        /// writer per call means no settings carry over between calls.
        /// </summary>
        public byte[] ToWkb(bool EmitZ, bool EmitSRID, bool EmitM)
        {
            var wkbWriter = new NetTopologySuite.IO.WKBWriter();
            var zCoords = EmitZ ? GeoAPI.Geometries.Ordinates.Z : GeoAPI.Geometries.Ordinates.None;
            var mCoords = EmitM ? GeoAPI.Geometries.Ordinates.M : GeoAPI.Geometries.Ordinates.None;
            wkbWriter.HandleOrdinates = GeoAPI.Geometries.Ordinates.XY | zCoords | mCoords;
            wkbWriter.HandleSRID = EmitSRID;
            return wkbWriter.Write(this);
        }

        /// <summary>
        /// Each read calls the converter again on the current geometry.
        /// </summary>
        public IEnumerable<ICoordinate> Coordinates
        {
            get { return NetTopologySuiteConverter.WrapCoordinates(this); }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when other is not a NetTopologySuite line
        /// string.
        /// </summary>
        public int CompareTo(IGeometry other)
        {
            return base.CompareTo((NetTopologySuite.Geometries.LineString) other);
        }

        /// <summary>
        /// other must also implement the GeoAPI geometry interface, otherwise the cast throws
        /// InvalidCastException; equality then comes from the base class.
        /// </summary>
        public bool Equals(IGeometry other)
        {
            return base.Equals((GeoAPI.Geometries.IGeometry) other);
        }
    }
}
