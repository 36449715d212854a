/*
 * Base record for a catalogued coordinate system: its name, authority string, numeric code and
 * DotSpatial ProjectionInfo. Filter is the match test CRSManager.Search applies.
 */
using Telviren.SDK.Projections.CRSManager;
using DotSpatial.Projections;
using System;
using System.Globalization;

namespace Telviren.SDK.Projections.Data
{
    public class CoordinateSystem
    {
        private string _name;
        public string Name { get { return _name; } set { _name = value; } }

        private string _auth;
        public string Auth { get { return _auth; } set { _auth = value; } }

        private int _epsgCode;
        public int EpsgCode { get { return _epsgCode; } set { _epsgCode = value; } }

        private ProjectionInfo _projInfo;
        public ProjectionInfo ProjectionInfo { get { return _projInfo; } set { _projInfo = value; } }
        /// <summary>
        /// Case-insensitive, invariant-culture substring match on Name, then Auth: "wgs" matches
        /// "WGS 84", "4326" matches "EPSG:4326", and an empty needle matches anything. A null Name,
        /// Auth or needle makes IndexOf throw.
        /// </summary>
        public virtual bool Filter(string needle)
        {
            if (CultureInfo.InvariantCulture.CompareInfo.IndexOf(Name, needle, CompareOptions.IgnoreCase) >= 0) return true;
            if (CultureInfo.InvariantCulture.CompareInfo.IndexOf(Auth, needle, CompareOptions.IgnoreCase) >= 0) return true;
            return false;
        }
    }
}
