/*
 * Carries one search: a fixed needle plus two result lists, created empty, which CRSManager.Search
 * fills with geographic and projected matches. The lists are never cleared, so passing the same
 * Search to CRSManager.Search again adds the matches a second time.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Projections.Data
{
    public class Search
    {
        private string _needle;
        private List<GeographicCoordinateSystem> _geo;
        private List<ProjectedCoordinateSystem> _pro;

        public string Needle { get { return _needle; } private set { _needle = value; } }

        /// <summary>
        /// The needle is stored as given; a null one only fails later, inside Filter.
        /// </summary>
        public Search(string needle)
        {
            Geographic = new List<GeographicCoordinateSystem>();
            Projected = new List<ProjectedCoordinateSystem>();
            Needle = needle;
        }

        public List<GeographicCoordinateSystem> Geographic { get { return _geo; } private set { _geo = value; } }
        public List<ProjectedCoordinateSystem> Projected { get { return _pro; } private set { _pro = value; } }
    }
}
