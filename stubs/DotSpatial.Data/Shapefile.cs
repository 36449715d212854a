// Stand-in for DotSpatial.Data: Shapefile.OpenFile, the features' type and coordinates, and
// Reproject. The shapes come from NetTopologySuite.IO.Esri.Shapefile; the .prj beside the file
// gives the projection, and ProjNET reprojects the coordinates.
using System.Collections.Generic;
using System.Linq;
using DotSpatial.Projections;
using DotSpatial.Topology;
using NetTopologySuite.Geometries;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Esri = NetTopologySuite.IO.Esri;

namespace DotSpatial.Data
{
    public class Shapefile : FeatureSet
    {
        public static Shapefile OpenFile(string fileName)
        {
            var shapefile = new Shapefile { Filename = fileName };
            using (var reader = Esri.Shapefile.OpenRead(fileName))
            {
                if (!string.IsNullOrEmpty(reader.Projection))
                {
                    shapefile.Projection = ProjectionInfo.FromEsriString(reader.Projection);
                }
                while (reader.Read())
                {
                    var geometry = reader.Geometry;
                    // Each feature keeps only the X and Y of all its coordinates, in one list. The
                    // shape's parts, rings and Z values are dropped, and no attribute table is
                    // read, unlike DotSpatial's features.
                    shapefile.Features.Add(new Feature(TypeOf(geometry), geometry.Coordinates.Select(c => new Topology.Coordinate(c.X, c.Y))));
                }
            }
            return shapefile;
        }

        private static FeatureType TypeOf(Geometry geometry)
        {
            if (geometry is Polygon || geometry is MultiPolygon)
            {
                return FeatureType.Polygon;
            }
            if (geometry is LineString || geometry is MultiLineString)
            {
                return FeatureType.Line;
            }
            if (geometry is MultiPoint)
            {
                return FeatureType.MultiPoint;
            }
            return geometry is Point ? FeatureType.Point : FeatureType.Unspecified;
        }
    }

    public class FeatureSet
    {
        public FeatureSet()
        {
            Features = new List<IFeature>();
        }

        public string Filename { get; set; }

        public List<IFeature> Features { get; private set; }

        /// <summary>The coordinate system of the coordinates; null where the file names none.</summary>
        public ProjectionInfo Projection { get; set; }

        /// <summary>
        /// Moves every coordinate into the target system. A set without a projection is taken to
        /// be in the target system already.
        /// </summary>
        public void Reproject(ProjectionInfo targetProjection)
        {
            if (Projection != null)
            {
                var factory = new CoordinateSystemFactory();
                var transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(
                    factory.CreateFromWkt(Projection.ToEsriString()), factory.CreateFromWkt(targetProjection.ToEsriString())).MathTransform;
                foreach (var c in Features.SelectMany(f => f.Coordinates))
                {
                    double x = c.X, y = c.Y;
                    transform.Transform(ref x, ref y);
                    c.X = x;
                    c.Y = y;
                }
            }
            Projection = targetProjection;
        }
    }

    public interface IFeature
    {
        FeatureType FeatureType { get; }

        IList<Topology.Coordinate> Coordinates { get; }
    }

    public class Feature : IFeature
    {
        public Feature(FeatureType featureType, IEnumerable<Topology.Coordinate> coordinates)
        {
            FeatureType = featureType;
            Coordinates = coordinates.ToList();
        }

        public FeatureType FeatureType { get; private set; }

        public IList<Topology.Coordinate> Coordinates { get; private set; }
    }
}
