using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DotSpatial.Projections;
using Telviren.SDK.Projections.CRSManager;
using Telviren.SDK.Projections.Data;

namespace Telviren.SDK.Projections
{
    /// <summary>
    /// Pairs one known coordinate system with the major and minor category names it is listed
    /// under.
    /// </summary>
    public class MajorAndMinorCategory
    {
        /// <summary>
        /// Gets or sets the major category.
        /// </summary>
        /// <value>The major category.</value>
        public string MajorCategory { get; set; }
        /// <summary>
        /// Gets or sets the minor category.
        /// </summary>
        /// <value>The minor category.</value>
        public string MinorCategory { get; set; }
        /// <summary>
        /// Gets or sets the projection info.
        /// </summary>
        /// <value>The projection info.</value>
        public ProjectionInfo ProjectionInfo { get; set; }

        /// <summary>
        /// Gets or sets the type of the coordinate.
        /// </summary>
        /// <value>The type of the coordinate.</value>
        public CoordinateTypes CoordinateType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MajorAndMinorCategory"/> class.
        /// </summary>
        /// <param name="majorCategory">The major category.</param>
        /// <param name="minorCategory">The minor category.</param>
        /// <param name="pInfo">The projection info.</param>
        /// <param name="coordinateType">Type of the coordinate.</param>
        public MajorAndMinorCategory(string majorCategory, string minorCategory, ProjectionInfo pInfo, CoordinateTypes coordinateType)
        {
            MajorCategory = majorCategory;
            MinorCategory = minorCategory;
            ProjectionInfo = pInfo;
            CoordinateType = coordinateType;
        }

        /// <summary>
        /// Enums that define the coordinate types.
        /// </summary>
        public enum CoordinateTypes
        {
            Projected,
            Geographic,
            Local
        }
    }

    public class ProjectionsProvider
    {
        private readonly Dictionary<int, ProjectionInfo> _localProjections = new Dictionary<int, ProjectionInfo>();
        private readonly List<Exception> _proj4Exceptions = new List<Exception>();
        private readonly object _lock = new object();

        /// <summary>
        /// Every provider shares this single manager instance, so searches made through any
        /// provider use the same state.
        /// </summary>
        private readonly CRSManager.CRSManager _crsManager = CRSManager.CRSManager.Instance;

        public ProjectionsProvider()
        {
        }

        public void Search(Search mySearch)
        {
            _crsManager.Search(mySearch);
        }

        public CRSManager.CRSManager GetCRSManager()
        {
            return _crsManager;
        }
        public ProjectionsProvider(DirectoryInfo dir)
        {
            Add(dir);
        }

        public void Add(DirectoryInfo dir)
        {
            // A missing folder is ignored, so the provider then offers only built-in systems.
            if (dir == null || !dir.Exists)
            {
                return;
            }

            // Only files ending in .proj directly in this folder are read; subfolders are not
            // searched.
            FileInfo[] proj4Files = dir.GetFiles("*.proj");
            foreach (FileInfo file in proj4Files)
            {
                Add(file);
            }
        }

        public void Add(FileInfo file)
        {
            if (file == null || !file.Exists)
            {
                return;
            }
            // The whole file is treated as one proj4 definition.
            Add(File.ReadAllText(file.FullName));
        }

        public void Add(string proj4)
        {
            // Parse errors and duplicate codes are collected in _proj4Exceptions instead of being
            // thrown, so one bad file never stops the rest of a folder from loading.
            try
            {
                ProjectionInfo pInfo = FromProj4String(proj4);
                // Dictionary.Add throws on a code already loaded, so the first definition read for
                // a code is kept and later duplicates are recorded as exceptions rather than
                // replacing it.
                _localProjections.Add(pInfo.EpsgCode, pInfo);
            }
            catch (Exception ex)
            {
                _proj4Exceptions.Add(ex);
            }
        }

        public IEnumerable<string> ProjectedNames
        {
            get
            {
                return KnownCoordinateSystems.Projected.Names;
            }
        }

        public IEnumerable<string> GeoGraphicNames
        {
            get
            {
                return KnownCoordinateSystems.Geographic.Names;
            }
        }

        /// <summary>
        /// Creates a projection info from an esri epsg numeric code
        /// </summary>
        /// <param name="code"></param>
        /// <returns>The projection info</returns>
        public ProjectionInfo FromEpsgCode(int code)
        {
            ProjectionInfo pInfo;
            // Definitions loaded from files take precedence over the built-in EPSG table for the
            // same code.
            if (_localProjections.ContainsKey(code))
            {
                pInfo = _localProjections[code];
            }
            else
            {
                pInfo = ProjectionInfo.FromEpsgCode(code);
            }
            return pInfo;
        }

        /// <summary>
        /// Creates a projection info from an unknown (either esri or proj4) string
        /// </summary>
        /// <param name="unknown"></param>
        /// <returns></returns>
        public ProjectionInfo FromUnknownString(string unknown)
        {
            ProjectionInfo pInfo;
            // The check ignores case, and only text containing PROJCS goes to the Esri parser; any
            // other text, including WKT with only GEOGCS, is parsed as proj4. A null string throws
            // here.
            if (unknown.ToUpper().Contains("PROJCS"))
            {
                pInfo = FromEsriString(unknown);
            }
            else
            {
                pInfo = FromProj4String(unknown);
            }
            return pInfo;
        }

        /// <summary>
        /// Creates a projection info from an esri ".prj" or WKT string
        /// </summary>
        /// <param name="esri"></param>
        /// <returns></returns>
        public ProjectionInfo FromEsriString(string esri)
        {
            try
            {
                return ProjectionInfo.FromEsriString(esri);
            }
            catch (Exception)
            {
                return ProjectionInfo.FromProj4String(esri);
            }
        }

        /// <summary>
        /// Creates a projection info from a proj4 string. This should only be used if your coordinate system is not included in any format mentioned above. For more information visit http://trac.osgeo.org/proj/wiki/FAQ
        /// </summary>
        /// <param name="proj4"></param>
        /// <returns></returns>
        public ProjectionInfo FromProj4String(string proj4)
        {
            return ProjectionInfo.FromProj4String(proj4);
        }

        public enum ProjectionType
        {
            GEOGRAPHIC = 0,
            PROJECTED = 1,
            UNKNOWN = 2
        }

        /// <summary>
        /// Determines whether an esri string describes a geographic or a projected coordinate system.
        /// </summary>
        /// <param name="esriString"></param>
        /// <returns></returns>
        public static ProjectionType ProjectionTypeFromEsriString(string esriString)
        {
            // Projected WKT also contains a GEOGCS section, so GEOGCS must be present before
            // PROJCS decides the result. Both checks are case-sensitive, and text with PROJCS but
            // no GEOGCS is UNKNOWN.
            if (!esriString.Contains("GEOGCS"))
            {
                return ProjectionType.UNKNOWN;
            }

            if (esriString.Contains("PROJCS"))
            {
                return ProjectionType.PROJECTED;
            }
            return ProjectionType.GEOGRAPHIC;
        }

        /// <summary>
        /// Geographic entries come first, then projected ones, each grouped by major category in
        /// the order KnownCoordinateSystems lists them.
        /// </summary>
        public List<MajorAndMinorCategory> AllCoordinateSystems()
        {
            List<MajorAndMinorCategory> all = new List<MajorAndMinorCategory>();
            foreach (string majorCategory in KnownCoordinateSystems.Geographic.Names.ToList())
            {
                CoordinateSystemCategory geographicCategory = KnownCoordinateSystems.Geographic.GetCategory(majorCategory);
                foreach (string minorCategory in geographicCategory.Names)
                {
                    all.Add(new MajorAndMinorCategory(majorCategory, minorCategory, geographicCategory.GetProjection(minorCategory), MajorAndMinorCategory.CoordinateTypes.Geographic));
                }
            }
            foreach (string majorCategory in KnownCoordinateSystems.Projected.Names.ToList())
            {
                CoordinateSystemCategory projectedCategory = KnownCoordinateSystems.Projected.GetCategory(majorCategory);
                // A projected category name that cannot be resolved is skipped rather than added
                // without a projection.
                if (projectedCategory == null)
                {
                    continue;
                }
                foreach (string minorCategory in projectedCategory.Names)
                {
                    all.Add(new MajorAndMinorCategory(majorCategory, minorCategory, projectedCategory.GetProjection(minorCategory), MajorAndMinorCategory.CoordinateTypes.Projected));
                }
            }

            return all;
        }
    }
}
