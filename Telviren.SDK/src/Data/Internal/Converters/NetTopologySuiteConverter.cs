using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Features;
using IFeature = Telviren.SDK.Interfaces.IFeature;
using IFeatureCollection = Telviren.SDK.Interfaces.IFeatureCollection;
using IGeometry = Telviren.SDK.Interfaces.Geometries.IGeometry;
using IAttributesTable = Telviren.SDK.Interfaces.IAttributesTable;
using IAttribute = Telviren.SDK.Interfaces.IAttribute;
using Feature = NetTopologySuite.Features.Feature;
using FeatureCollection = Telviren.SDK.Data.Internal.Layer.FeatureCollection;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Internal.Layer;
using Telviren.SDK.Interfaces.Geometries;
using ICoordinate = Telviren.SDK.Interfaces.Geometries.ICoordinate;

namespace Telviren.SDK.Data.Internal.Converters {
  //these functions convert Telviren feature to NetTopologySuite feature and back
  static class NetTopologySuiteConverter {
    public static IAttributesTable Convert(NetTopologySuite.Features.IAttributesTable ntsTable) {
      var resultingTable = new Entities.AttributesTable();
      var names = ntsTable.GetNames();
      var values = ntsTable.GetValues();
      // Names and values are paired by position, so both arrays must list the attributes in the
      // same order.
      for(int k = 0; k != ntsTable.Count; k++) {
        resultingTable.Add(new Entities.Attribute(names[k],values[k]));
      }
      return resultingTable;
    }

    private static NetTopologySuite.Features.IAttributesTable Convert(IAttributesTable iAttributeTable) {
      var resultingTable = new NetTopologySuite.Features.AttributesTable();
      foreach(var a in iAttributeTable) {
        resultingTable.AddAttribute(a.Name,a.Value);
      }
      return resultingTable;
    }

    static NetTopologySuite.IO.WKTWriter _wktWriter = new NetTopologySuite.IO.WKTWriter();
    /// <summary>
    /// The geometry is rebuilt from its WKT text. WKT carries no SRID, so the SRID is passed
    /// separately to keep it.
    /// </summary>
    public static IGeometry Convert(GeoAPI.Geometries.IGeometry geoGeometry) {
      //reserialize geometry as WKT
      var wkt = _wktWriter.Write(geoGeometry);
      //constructor WKT using telviren assembly LayerFactory
      return new LayerFactory().Geometry(wkt,geoGeometry.SRID );
    }

    static NetTopologySuite.IO.WKTReader _wktReader = new NetTopologySuite.IO.WKTReader();
    private static GeoAPI.Geometries.IGeometry Convert(IGeometry iGeometry) {
      //reserialize geometry as WKT
      var resultingGeometry = _wktReader.Read(iGeometry.ToWkt());
      // The SRID is copied back by hand because the WKT text does not carry it.
      resultingGeometry.SRID = iGeometry.SRID;

      return resultingGeometry;
    }

    /// <summary>
    /// The attributes and the geometry are each converted on their own, through the overloads
    /// above.
    /// </summary>
    public static IFeature Convert(Feature ntsFeature) {

      var result = new Data.Internal.Layer.Feature()
                   {
      Attributes = Convert(ntsFeature.Attributes),
      Geometry = Convert(ntsFeature.Geometry)
                   };
      return result;
    }

    private static Feature Convert(IFeature feat) {

      var result = new Feature()
      {
        Geometry = Convert(feat.Geometry),
        Attributes = Convert(feat.Attributes)
      };
      return result;
    }

    /// <summary>
    /// Features are added in the order they are enumerated, into a collection that uses a new
    /// LayerFactory.
    /// </summary>
    public static IFeatureCollection Convert(IEnumerable<Feature> ntsFeatures) {
      var result = new FeatureCollection(new LayerFactory());

      foreach(var ntsFeature in ntsFeatures) {
        var feat = Convert(ntsFeature);
        result.Add(feat);
      }
      return result;
    }

    public static List<Feature> Convert(IFeatureCollection fc) {
      var result = new List<Feature>();

      foreach(var feat in fc) {
        result.Add(Convert(feat));
      }
      return result;
    }


    #region converters

    /// <summary>
    /// Wraps coordinates from NTS to Telviren' coordinate objects
    /// </summary>
    /// <param name="coordinates">A list of NTS coordinates</param>
    /// <returns>A list of Telviren coordinates</returns>
    internal static IEnumerable<ICoordinate> WrapCoordinates(IEnumerable<Coordinate> coordinates) {
      return coordinates
        .Select(x => new NetTopologySuiteCoordinateWrapper(x))
        .Cast<Telviren.SDK.Interfaces.Geometries.ICoordinate>();
    }

    /// <summary>
    /// Wraps coordinates from NTS geometry object to Telviren' coordinate objects
    /// </summary>
    /// <param name="geometry">NTS geometry object</param>
    /// <returns>A list of Telviren coordinates</returns>
    internal static IEnumerable<ICoordinate> WrapCoordinates(this GeoAPI.Geometries.IGeometry geometry) {
      return WrapCoordinates(geometry.Coordinates);
    }

    /// <summary>
    /// Convert NTS geometry object to Telviren' IGeometryInternal
    /// </summary>
    /// <param name="geometry">NTS geometry object</param>
    /// <returns>Telviren' geometry object</returns>
    internal static IGeometryInternal WrapGeometry(this GeoAPI.Geometries.IGeometry geometry) {
      // first, try convert into 'primitive' types
      // point
      if(geometry is GeoAPI.Geometries.IPoint) {
        return new Point(((GeoAPI.Geometries.IPoint)geometry).Coordinate);
      }
      // polygon
      if(geometry is GeoAPI.Geometries.IPolygon) {
        // The outer shell and the interior rings are both passed on.
        return new Polygon(((GeoAPI.Geometries.IPolygon)geometry).Shell, ((GeoAPI.Geometries.IPolygon)geometry).Holes, _geometryFactory);
      }
      // multipolygon
      if(geometry is GeoAPI.Geometries.IMultiPolygon) {
        // OfType keeps only the polygon members of the multipolygon.
        var geometries = ((GeoAPI.Geometries.IMultiPolygon)geometry).Geometries.OfType<GeoAPI.Geometries.IPolygon>();
        return new MultiPolygon(geometries.ToArray(), _geometryFactory);
      }
      // linestring
      if(geometry is GeoAPI.Geometries.ILineString) {
        return new LineString(((GeoAPI.Geometries.ILineString)geometry).Coordinates);
      }
      // linearring
      if(geometry is GeoAPI.Geometries.ILinearRing) {
        return new LinearRing(((GeoAPI.Geometries.ILinearRing)geometry).Coordinates);
      }

      return null;
    }
    #endregion

    /// <summary>
    /// Geomtry factory.
    /// All objects in Telviren' geometry are:
    ///   internal
    ///   immutable
    /// Existing NTS geometry factory cannot produce internal objects,
    /// therefore, Telviren uses its own geomentry factory object
    /// </summary>
    private static GeoAPI.Geometries.IGeometryFactory _geometryFactory = new Layer.GeometryFactoryInternal();
  }

  /// <summary>
  /// This wraps the NTS coordinate object by reference, so the setters change that coordinate and
  /// the geometry that holds it.
  /// </summary>
  internal class NetTopologySuiteCoordinateWrapper : ICoordinate {
    private readonly Coordinate _coordinate;

    public NetTopologySuiteCoordinateWrapper(Coordinate coordinate) {
      _coordinate = coordinate;
    }

    public double X{ get { return _coordinate.X; } set { _coordinate.X = value; }}
    public double Y{ get { return _coordinate.Y; } set { _coordinate.Y = value; }}
    public double Z{ get { return _coordinate.Z; } set { _coordinate.Z = value; }}
  }
}
