// Stand-in for GMap.NET's core types (GMap.NET is not served): coordinates, rectangles, access
// modes and providers. Tiles come from outside servers that these machines cannot reach: a
// provider here only names a map.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }

        public double Lat { get; set; }
        public double Lng { get; set; }
        public bool IsEmpty { get { return Lat == 0 && Lng == 0; } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
        }
    }

    /// <summary>A rectangle in degrees: Lat/Lng is its top-left corner.</summary>
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat; Lng = lng; WidthLng = widthLng; HeightLat = heightLat;
        }

        public static RectLatLng FromLTRB(double leftLng, double topLat, double rightLng, double bottomLat)
        {
            return new RectLatLng(topLat, leftLng, rightLng - leftLng, topLat - bottomLat);
        }

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double WidthLng { get; set; }
        public double HeightLat { get; set; }
        public double Left { get { return Lng; } }
        public double Top { get { return Lat; } }
        public double Right { get { return Lng + WidthLng; } }
        public double Bottom { get { return Lat - HeightLat; } }
        public PointLatLng LocationMiddle { get { return new PointLatLng(Lat - HeightLat / 2, Lng + WidthLng / 2); } }

        public bool Contains(PointLatLng p)
        {
            return p.Lng >= Left && p.Lng <= Right && p.Lat <= Top && p.Lat >= Bottom;
        }
    }

    public enum AccessMode { ServerOnly, ServerAndCache, CacheOnly }

    public enum MouseWheelZoomType { MousePositionAndCenter, MousePositionWithoutCenter, ViewCenter }

    public delegate void MapDrag();

    /// <summary>The tile manager: its access mode and the tile databases imported into its cache.</summary>
    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();
        private readonly List<string> _imported = new List<string>();

        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
        public IList<string> ImportedDatabases { get { return _imported; } }

        /// <summary>Takes a tile database file into the cache; false when there is none.</summary>
        public bool ImportFromGMDB(string file)
        {
            // This only records the file's full path, while GMap.NET's ImportFromGMDB copies the
            // file's tiles into its cache.
            if (!File.Exists(file) || new FileInfo(file).Length == 0)
                return false;
            lock (_imported)
                _imported.Add(Path.GetFullPath(file));
            return true;
        }
    }
}

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public override string ToString() { return Name; }
    }

    public class BingMapProvider : GMapProvider
    {
        public static readonly BingMapProvider Instance = new BingMapProvider();
        private static readonly Guid _id = new Guid("D0CEB371-F10A-4E12-A2C1-DF617D6674A8");
        public override Guid Id { get { return _id; } }
        public override string Name { get { return "BingMap"; } }
    }

    /// <summary>The providers by name, as public static fields.</summary>
    public class GMapProviders
    {
        public static readonly GMapProvider EmptyProvider = new NamedMapProvider("None");
        public static readonly GMapProvider OpenStreetMap = new NamedMapProvider("OpenStreetMap");
        public static readonly GMapProvider GoogleMap = new NamedMapProvider("GoogleMap");
        public static readonly GMapProvider BingMap = BingMapProvider.Instance;

        private class NamedMapProvider : GMapProvider
        {
            private readonly string _name;
            /// <summary>
            /// Each provider here gets a new id every run, while GMap.NET's providers have fixed
            /// ids.
            /// </summary>
            private readonly Guid _id = Guid.NewGuid();
            public NamedMapProvider(string name) { _name = name; }
            public override Guid Id { get { return _id; } }
            public override string Name { get { return _name; } }
        }
    }
}
