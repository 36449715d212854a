// Stand-in for DotSpatial.Projections (ProjectionInfo): a coordinate system read from an EPSG
// code, an ESRI (WKT) string or a proj4 string. ProjNET 2.0 parses the WKT and makes the
// projection's transform.
using System;
using DotSpatial.Projections.Transforms;
using ProjNet.CoordinateSystems;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        private readonly string _wkt;

        private ProjectionInfo(string wkt, string proj4Name)
        {
            _wkt = wkt;
            CoordinateSystem coordinateSystem = new CoordinateSystemFactory().CreateFromWkt(wkt);
            if (string.Equals(coordinateSystem.Authority, "EPSG", StringComparison.OrdinalIgnoreCase))
            {
                EpsgCode = (int)coordinateSystem.AuthorityCode;
            }
            Transform = ProjectionTransform.Create(coordinateSystem, proj4Name);
        }

        /// <summary>The EPSG code of the system; 0 where its definition names none.</summary>
        public int EpsgCode { get; set; }

        /// <summary>The map projection; null where ProjNET cannot project with this system.</summary>
        public ITransform Transform { get; set; }

        /// <summary>
        /// The WKT that the system was read from (for a proj4 string, the WKT written from it):
        /// PROJCS[…GEOGCS[…]…] for a projected system, GEOGCS[…] for a geographic one.
        /// </summary>
        public string ToEsriString()
        {
            return _wkt;
        }

        /// <summary>An EPSG code with no definition throws ArgumentOutOfRangeException.</summary>
        public static ProjectionInfo FromEpsgCode(int epsgCode)
        {
            string wkt, proj4;
            if (!EpsgDefinitions.TryGet(epsgCode, out wkt, out proj4))
            {
                throw new ArgumentOutOfRangeException("epsgCode", epsgCode, "No EPSG coordinate system has this code.");
            }
            var info = new ProjectionInfo(wkt, Proj4.ProjectionName(proj4));
            info.EpsgCode = epsgCode;
            return info;
        }

        public static ProjectionInfo FromEsriString(string esriString)
        {
            return new ProjectionInfo(esriString, null);
        }

        public static ProjectionInfo FromProj4String(string proj4String)
        {
            return new ProjectionInfo(Proj4.ToWkt(proj4String), Proj4.ProjectionName(proj4String));
        }
    }
}
