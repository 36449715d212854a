/*
 * Projected coordinate system that adds a map projection name, which searches can also match.
 */
using Telviren.SDK.Projections.CRSManager;
using DotSpatial.Projections;
using System;
using System.Globalization;

namespace Telviren.SDK.Projections.Data
{
    public class ProjectedCoordinateSystem : CoordinateSystem
    {

        private string _mapProjectionName;
        public string MapProjectionName { get { return _mapProjectionName; } set { _mapProjectionName = value; } }

        /// <summary>
        /// Checks MapProjectionName only when Name and Auth both miss, so the needle "merc" would
        /// match a projection named "Mercator".
        /// </summary>
        public override bool Filter(string needle)
        {
            if (base.Filter(needle)) return true;
            if (CultureInfo.InvariantCulture.CompareInfo.IndexOf(MapProjectionName, needle, CompareOptions.IgnoreCase) >= 0) return true;

            return false;
        }
    }
}
