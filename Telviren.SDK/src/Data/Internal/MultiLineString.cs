/*
 * A NetTopologySuite multi-line-string that also serves as the SDK multi-line-string, with WKT and
 * WKB output, wrapped coordinates and an SDK-typed view of its members. As in the other geometry
 * classes, the shorter ToWkt and ToWkb overloads pass false for the omitted flags and end in the
 * three-flag versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.Internal.Converters;
using Telviren.SDK.Data.Internal.Layer;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal
{
    public class MultiLineString : NetTopologySuite.Geometries.MultiLineString, IGeometryInternal, IMultiLineString
    {
        /// <summary>
        /// Only the line strings are passed to the base, so the factory comes from the base class
        /// default.
        /// </summary>
        public MultiLineString(GeoAPI.Geometries.ILineString[] points)
            : base(points)
        {
        }

        public MultiLineString(GeoAPI.Geometries.ILineString[] points, GeoAPI.Geometries.IGeometryFactory factory)
            : base(points, factory)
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
        /// XY is always written, and Z, M and the SRID only when their flags are true. For example,
        /// ToWkt(true, true) becomes ToWkt(true, true, false), which writes XY, Z and the SRID.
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
        /// Binary version of the three-flag ToWkt, with identical ordinate and SRID rules.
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

        public IEnumerable<ICoordinate> Coordinates
        {
            get { return NetTopologySuiteConverter.WrapCoordinates(this); }
        }

        /// <summary>
        /// Hides the base Geometries property. OfType silently skips members that do not implement
        /// the SDK geometry interface instead of throwing, so the sequence can be shorter than the
        /// base array.
        /// </summary>
        public IEnumerable<IGeometry> Geometries
        {
            get { return base.Geometries.OfType<IGeometry>(); }
        }

        /// <summary>
        /// The cast throws InvalidCastException unless other is a NetTopologySuite
        /// multi-line-string.
        /// </summary>
        public int CompareTo(IGeometry other)
        {
            return base.CompareTo((NetTopologySuite.Geometries.MultiLineString) other);
        }

        public bool Equals(IGeometry other)
        {
            return base.Equals((GeoAPI.Geometries.IGeometry) other);
        }
    }
}
