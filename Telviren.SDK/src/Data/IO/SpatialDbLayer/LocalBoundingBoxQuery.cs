/*
 * Filters features in memory against a rectangle, given directly or grown from frame positions,
 * with each frame's longitude as X and latitude as Y.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.SpatialDbLayer
{
    public class LocalBoundingBoxQuery : IQueryFilter
    {
        private Envelope _envelope;

        public LocalBoundingBoxQuery(Envelope envelope)
        {
            _envelope = envelope;
        }

        public LocalBoundingBoxQuery(IEnumerable<IFrame> frames)
        {
            // Starts as a null NTS envelope, so with no frames Contains matches nothing.
            _envelope = new Envelope();
            foreach (IFrame f in frames)
            {
                _envelope.ExpandToInclude(f.Longitude, f.Latitude);
            }
        }

        #region IQueryFilter Members

        public QueryFilter Filter => QueryFilter.LOCAL_BOUNDING_BOX;

        public bool Contains(IFeature feature)
        {
            // A feature matches when any vertex lies inside the box or on its edge, so a line
            // crossing the box with no vertex inside does not match.
            return (feature.Geometry.Coordinates.Any(coordinate => _envelope.Contains(coordinate.X, coordinate.Y)));
        }

        public string GenerateSQL(string tablename, string geometryName)
        {
            return "";
        }

        #endregion
    }
}
