/*
 * A NetTopologySuite multi-polygon that also serves as the SDK multi-polygon, adding WKT and WKB
 * output, wrapped coordinates and a typed polygon view. Each short ToWkt or ToWkb overload
 * supplies false for its missing flags and delegates to the three-flag form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.Internal.Converters;
using Telviren.SDK.Data.Internal.Layer;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal.Layer
{
    public class MultiPolygon : NetTopologySuite.Geometries.MultiPolygon, IGeometryInternal, IMultiPolygon
    {
        public MultiPolygon(GeoAPI.Geometries.IPolygon[] polygons, GeoAPI.Geometries.IGeometryFactory geometryFactory)
            : base(polygons, geometryFactory)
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
        /// XY is always written, and Z, M and the SRID are added only when asked for. For example,
        /// ToWkt() becomes ToWkt(false, false, false) and writes only XY.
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
        /// WKB counterpart of the three-flag ToWkt, using the same ordinate mask and SRID flag on a
        /// fresh writer.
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
        /// The cast throws InvalidCastException unless other is a NetTopologySuite multi-polygon.
        /// </summary>
        public int CompareTo(IGeometry other)
        {
            return base.CompareTo((NetTopologySuite.Geometries.MultiPolygon) other);
        }

        /// <summary>
        /// other has to implement the GeoAPI geometry interface too, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public bool Equals(IGeometry other)
        {
            return base.Equals((GeoAPI.Geometries.IGeometry) other);
        }

        /// <summary>
        /// Cast is evaluated lazily: a member that is not an SDK polygon throws
        /// InvalidCastException only while the sequence is being enumerated.
        /// </summary>
        public IEnumerable<IPolygon> Polygons
        {
            get { return Geometries.Cast<IPolygon>(); }
        }
    }
}
