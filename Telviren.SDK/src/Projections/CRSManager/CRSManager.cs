/*
 * Builds a searchable catalogue of coordinate reference systems once, when the singleton Instance
 * is created. The constructor walks the authority-code-to-ProjectionInfo map of
 * InternalAuthorityCodeHandler and classifies each entry from its ESRI string. Geographic and
 * projected entries with a transform become GeographicCoordinateSystem or
 * ProjectedCoordinateSystem objects, named through GeographicManager or ProjectedManager. Entries
 * with a non-numeric code or no known name are skipped. Search appends matches to a caller's
 * Search object.
 */
using DotSpatial.Projections;
using Telviren.SDK.Projections.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Projections.CRSManager
{
    public class CRSManager
    {
        public static readonly CRSManager Instance = new CRSManager();
        private InternalAuthorityCodeHandler _authHandler = InternalAuthorityCodeHandler.Instance;

        private Dictionary<int, string> _projections = new Dictionary<int, string>();
        private CRSManager()
        {
            // Catalogue order follows the enumeration order of the handler's map.
            foreach (var authProjInfo in _authHandler._authorityCodeToProjectionInfo)
            {
                ProjectionsProvider.ProjectionType type;

                if (!IsValid(authProjInfo.Value, out type))
                    continue;

                switch (type)
                {
                    case ProjectionsProvider.ProjectionType.GEOGRAPHIC:
                        UpdateGeographic(authProjInfo.Key, authProjInfo.Value);
                        break;
                    case ProjectionsProvider.ProjectionType.PROJECTED:
                        UpdateProjected(authProjInfo.Key, authProjInfo.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, in textual order, so these managers
        /// and lists are ready even though they are declared after the constructor.
        /// </summary>
        ProjectedManager _pm = ProjectedManager.Instance;
        GeographicManager _gm = GeographicManager.Instance;

        List<ProjectedCoordinateSystem> _pcsList = new List<ProjectedCoordinateSystem>();
        List<GeographicCoordinateSystem> _gcsList = new List<GeographicCoordinateSystem>();

        private void UpdateGeographic(string authCode, ProjectionInfo proj)
        {
            int createdId;
            // Drops the first five characters, the length of "EPSG:", and parses the rest:
            // "EPSG:4326" gives 4326. A non-numeric remainder skips the entry.
            if (!int.TryParse(authCode.Substring("EPSG:".Length), out createdId)) return;

            string name = "";
            if (!_gm.TryGetValue(createdId, out name))
            {
                // A geographic code with no name is logged and skipped; the projected path skips
                // silently.
                Console.WriteLine("Could not find name");
                return;
            }

            GeographicCoordinateSystem gcs = new GeographicCoordinateSystem();
            gcs.Auth = authCode;
            gcs.EpsgCode = createdId;
            gcs.ProjectionInfo = proj;
            gcs.Name = name;
            _gcsList.Add(gcs);
        }

        private void UpdateProjected(string authCode, ProjectionInfo proj)
        {
            int createdId;
            if (!int.TryParse(authCode.Substring("EPSG:".Length), out createdId)) return;

            string name = "";
            if (!_pm.TryGetValue(createdId, out name)) return;

            ProjectedCoordinateSystem pcs = new ProjectedCoordinateSystem();
            pcs.Auth = authCode;
            pcs.EpsgCode = createdId;

            string mapProjection;
            // Looks the Proj4 short name up in ProjectedManager's map-projection names, falling
            // back to the raw Proj4 name.
            if (_pm.TryGetValue(proj.Transform.Proj4Name, out mapProjection))
            {
                pcs.MapProjectionName = mapProjection;
            }
            else
            {
                pcs.MapProjectionName = proj.Transform.Proj4Name;
            }

            pcs.ProjectionInfo = proj;
            pcs.Name = name;

            _pcsList.Add(pcs);
        }

        /// <summary>
        /// Rejects UNKNOWN and any geographic or projected entry without a Transform. A type
        /// outside these three cases returns true, but the constructor's switch then adds nothing
        /// for it.
        /// </summary>
        private bool IsValid(ProjectionInfo p, out ProjectionsProvider.ProjectionType type)
        {
            type = ProjectionsProvider.ProjectionTypeFromEsriString(p.ToEsriString());
            switch (type)
            {
                case ProjectionsProvider.ProjectionType.GEOGRAPHIC:
                    if (p.Transform == null) return false;

                    break;

                case ProjectionsProvider.ProjectionType.PROJECTED:
                    if (p.Transform == null) return false;
                    break;

                case ProjectionsProvider.ProjectionType.UNKNOWN:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Appends rather than replaces, geographic matches before projected, each in catalogue
        /// order; an empty needle matches every entry.
        /// </summary>
        public void Search(Search s)
        {
            s.Geographic.AddRange(_gcsList.Where(x => x.Filter(s.Needle)));
            s.Projected.AddRange(_pcsList.Where(x => x.Filter(s.Needle)));
        }

        /// <summary>
        /// These return the internal lists themselves, not copies.
        /// </summary>
        public IEnumerable<ProjectedCoordinateSystem> ProjectedCoordinateSystems { get { return _pcsList; } }
        public IEnumerable<GeographicCoordinateSystem> GeographicCoordinateSystems { get { return _gcsList; } }
        /// <summary>
        /// Yields the display values of ProjectedManager's map-projection lookup, in dictionary
        /// order.
        /// </summary>
        public IEnumerable<string> MapProjectionNames { get { return _pm.MapProjectionNames.Select(x => x.Value); } }
    }
}
