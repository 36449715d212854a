// Stand-in for DotSpatial.Projections (KnownCoordinateSystems): named coordinate systems in
// categories, each read from its EPSG code when asked for.
using System.Collections.Generic;
using System.Linq;

namespace DotSpatial.Projections
{
    public static class KnownCoordinateSystems
    {
        public static readonly CoordinateSystemCategories Geographic = new CoordinateSystemCategories(
            new CoordinateSystemCategory("World", ("WGS1984", 4326), ("WGS1972", 4322)),
            new CoordinateSystemCategory("Europe", ("ETRS1989", 4258), ("European1950", 4230)),
            new CoordinateSystemCategory("NorthAmerica", ("NAD1927", 4267), ("NAD1983", 4269)));

        public static readonly CoordinateSystemCategories Projected = new CoordinateSystemCategories(
            new CoordinateSystemCategory("UtmWgs1984", Enumerable.Range(1, 60)
                .SelectMany(zone => new[] { ("WGS1984UTMZone" + zone + "N", 32600 + zone), ("WGS1984UTMZone" + zone + "S", 32700 + zone) })
                .ToArray()),
            new CoordinateSystemCategory("World", ("WebMercator", 3857), ("WorldMercator", 3395)),
            new CoordinateSystemCategory("Europe", ("ETRS1989LAEA", 3035), ("ETRS1989LCC", 3034)));
    }

    public class CoordinateSystemCategories
    {
        private readonly CoordinateSystemCategory[] _categories;

        internal CoordinateSystemCategories(params CoordinateSystemCategory[] categories)
        {
            _categories = categories;
        }

        public string[] Names
        {
            get { return _categories.Select(c => c.Name).ToArray(); }
        }

        public CoordinateSystemCategory World
        {
            get { return GetCategory("World"); }
        }

        /// <summary>Null for a name that is not a category.</summary>
        public CoordinateSystemCategory GetCategory(string name)
        {
            return _categories.FirstOrDefault(c => c.Name == name);
        }
    }

    public class CoordinateSystemCategory
    {
        private readonly Dictionary<string, int> _epsgCodes = new Dictionary<string, int>();

        internal CoordinateSystemCategory(string name, params (string Name, int EpsgCode)[] systems)
        {
            Name = name;
            foreach (var system in systems)
            {
                _epsgCodes.Add(system.Name, system.EpsgCode);
            }
        }

        internal string Name { get; private set; }

        /// <summary>The systems of the category that the EPSG table defines.</summary>
        public string[] Names
        {
            get { return _epsgCodes.Where(system => EpsgDefinitions.Contains(system.Value)).Select(system => system.Key).ToArray(); }
        }

        /// <summary>Null in a category without it.</summary>
        public ProjectionInfo WGS1984
        {
            get { return GetProjection("WGS1984"); }
        }

        /// <summary>Null for a name that is not in the category; a system that the EPSG table lacks throws.</summary>
        public ProjectionInfo GetProjection(string name)
        {
            int code;
            return _epsgCodes.TryGetValue(name, out code) ? ProjectionInfo.FromEpsgCode(code) : null;
        }
    }
}
