/*
 * Adds features to a collection after reordering each coordinate's axes and, where the geometry's
 * SRID differs from the target, projecting RD coordinates to WGS84. WKT and WKB input is first
 * turned into a feature by a LayerFactory, so every Add overload ends in Add(IFeature). There,
 * each coordinate is copied into an InternalCoordinate, remapped, projected if needed, and written
 * back before the feature is added to the collection.
 */
using System;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using static Telviren.SDK.Math.Gis.Transform;

namespace Telviren.SDK.Data.Entities.Inserters.Features
{
    public static class ProjectionInserterExtension
    {
        public static IFeatureInserter ProjectionInserter(this ILayer layer, int SRID)
        {
            return new ProjectionInserter(layer.Features, SRID);
        }

        public static IFeatureInserter ProjectionInserter(this ILayer layer, int SRID, ProjectionInserter.AxisTransform transform)
        {
            return new ProjectionInserter(layer.Features, SRID, transform);
        }
    }

    public class ProjectionInserter : IFeatureInserter
    {
        /// <summary>
        /// Each of X, Y and Z is an index from 0 to 2 into the source (X, Y, Z). For example, (1,
        /// 0, 2) swaps the first two axes, so (5, 7, 9) becomes (7, 5, 9). An index outside 0 to 2
        /// throws IndexOutOfRangeException in Transform.
        /// </summary>
        public class AxisTransform
        {
            public AxisTransform(int x, int y, int z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }

            public InternalCoordinate Transform(ICoordinate icoor)
            {
                var data = new double[] { icoor.X, icoor.Y, icoor.Z };
                return new InternalCoordinate()
                {
                    X = data[X],
                    Y = data[Y],
                    Z = data[Z]
                };
            }
        }

        /// <summary>
        /// Mutable holder, so RD2WGS84 can overwrite values before they are copied back onto the
        /// feature's coordinate.
        /// </summary>
        public class InternalCoordinate
        {
            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }
        }

        private int _targetSRID;
        private AxisTransform _transform;
        private IFeatureFactory _featureFactory = new LayerFactory();
        private IFeatureCollection _collection;

        public ProjectionInserter(IFeatureCollection collection, int targetSRID)
        {
            _collection = collection;
            _targetSRID = targetSRID;
            // Identity mapping: the axes are kept in their original order.
            _transform = new AxisTransform(0,1,2);
        }

        public ProjectionInserter(IFeatureCollection collection, int SRID, AxisTransform transform)
        {
            _collection = collection;
            _targetSRID = SRID;
            // A null transform falls back to the same identity mapping as the two-argument
            // constructor.
            _transform = transform ?? new AxisTransform(0, 1, 2);
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public IFeature Add(string wkt, int srid)
        {
            // Routing through Add(IFeature) gives factory-built features the same axis remapping
            // and projection.
            return Add(_featureFactory.Feature(wkt, srid));
        }

        public IFeature Add(string wkt, int srid, IAttributesTable attributes)
        {
            return Add(_featureFactory.Feature(wkt, srid, attributes));
        }

        public IFeature Add(byte[] wkb, int srid)
        {
            return Add(_featureFactory.Feature(wkb, srid));
        }

        public IFeature Add(byte[] wkb, int srid, IAttributesTable attributes)
        {
            return Add(_featureFactory.Feature(wkb, srid, attributes));
        }

        public IFeature Add(IFeature feature)
        {
            // The axis transform is applied to every coordinate, even when the SRIDs already
            // match.
            foreach (var coordinate in feature.Geometry.Coordinates)
            {
                InternalCoordinate coor = _transform.Transform(coordinate);
                // Only source SRID 28992 to target SRID 4326 can be converted; any other differing
                // SRID pair throws. The feature's SRID value is not changed here.
                if (feature.Geometry.SRID != _targetSRID)
                {
                    int oldSrid = feature.Geometry.SRID;

                    if (oldSrid == 28992 && _targetSRID == 4326)
                        RD2WGS84(coor);
                    else
                        throw new NotImplementedException(_targetSRID + " is not implemented in the ProjectionInserter.");
                }
                // Writes the result onto each coordinate object returned by Coordinates, replacing
                // its original values.
                coordinate.X = coor.X;
                coordinate.Y = coor.Y;
                coordinate.Z = coor.Z;
            }

            return _collection.Add(feature);
        }

        /// <summary>
        /// Transform.rd2etrs receives Y before X. The returned longitude goes to X and the latitude
        /// to Y, so the output keeps X-as-easting order.
        /// </summary>
        private void RD2WGS84(InternalCoordinate coor)
        {
            double lat = 0, lon = 0, alt = 0;

            // A NaN Z, as on 2D coordinates, is passed to the conversion as height 0.
            double alti = Double.IsNaN(coor.Z) ? 0 : coor.Z;

            Transform.rd2etrs(coor.Y, coor.X, alti, ref lat, ref lon, ref alt);

            coor.X = lon;
            coor.Y = lat;
            coor.Z = alt;
        }

        public void Remove(IFeature feature)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
