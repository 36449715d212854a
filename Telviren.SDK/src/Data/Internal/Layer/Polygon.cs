using System.Collections.Generic;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Internal.Converters;
using NetTopologySuite.IO;
using System;

namespace Telviren.SDK.Data.Internal.Layer
{
    /// <summary>
    /// NetTopologySuite polygon that also exposes the SDK geometry interfaces.
    /// </summary>
    public class Polygon : NetTopologySuite.Geometries.Polygon, IGeometryInternal,
                                        SDK.Interfaces.Geometries.IPolygon,
                                        IEquatable<SDK.Interfaces.Geometries.IGeometry>, IComparable<SDK.Interfaces.Geometries.IGeometry>
    {
        /// <summary>
        /// Builds a polygon with a shell and no holes.
        /// </summary>
        public Polygon(ILinearRing shell, IGeometryFactory factory) : base(shell, factory)
        {
        }

        public Polygon(ILinearRing shell, ILinearRing[] holes, IGeometryFactory geometryFactory) : base(shell, holes, geometryFactory)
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
        /// X and Y are always written. Z, M and the SRID are written only when their flags are
        /// true.
        /// </summary>
        public string ToWkt(bool EmitZ, bool EmitSRID, bool EmitM)
        {
            var writer = new WKTWriter();
            Ordinates zordinate = EmitZ ? Ordinates.Z : Ordinates.None;
            Ordinates mordinate = EmitM ? Ordinates.M : Ordinates.None;

            writer.HandleOrdinates = Ordinates.XY | zordinate | mordinate;
            writer.HandleSRID = EmitSRID;
            return writer.Write(this);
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
        /// Same ordinate and SRID rules as ToWkt, written as binary.
        /// </summary>
        public byte[] ToWkb(bool EmitZ, bool EmitSRID, bool EmitM)
        {
            var writer = new WKBWriter();
            Ordinates zordinate = EmitZ ? Ordinates.Z : Ordinates.None;
            Ordinates mordinate = EmitM ? Ordinates.M : Ordinates.None;

            writer.HandleOrdinates = Ordinates.XY | zordinate | mordinate;
            writer.HandleSRID = EmitSRID;
            return writer.Write(this);
        }

        #region IGeometry Members

        /// <summary>
        /// Gets the geometry's coordinates.
        /// </summary>
        public IEnumerable<SDK.Interfaces.Geometries.ICoordinate> Coordinates
        {
            get { return this.WrapCoordinates(); }
        }

        #endregion

        #region IComparable<IGeometry> Members
        /// <summary>
        /// Returns the result of comparing two geometries.
        /// </summary>
        /// <param name="other">The geometry which this one will be compared with.</param>
        /// <returns>A negative number, zero or a positive number, depending on the order of the geometries.</returns>
        public int CompareTo(SDK.Interfaces.Geometries.IGeometry other)
        {
            // A non-polygon geometry fails this cast with InvalidCastException.
            return CompareTo((NetTopologySuite.Geometries.Polygon)other);
        }
        #endregion

        #region IEquatable<IGeometry> Members

        /// <summary>
        /// Gets a value indicating if two geometries are equal.
        /// </summary>
        /// <param name="other">The geometry with which to compare this geometry.</param>
        /// <returns>true if the two geometries are equal.</returns>
        public bool Equals(SDK.Interfaces.Geometries.IGeometry other)
        {
            // Unlike CompareTo, a geometry that is not a polygon becomes null here instead of
            // throwing.
            return Equals(other as NetTopologySuite.Geometries.Polygon);
        }

        #endregion
    }
}
