// Stand-in for GeoJSON.Net: FeatureCollection, Feature, Point and GeographicPosition, read with
// Newtonsoft.Json. A geometry other than a point keeps only its type.
using System;
using System.Collections.Generic;
using GeoJSON.Net.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GeoJSON.Net
{
    public enum GeoJSONObjectType
    {
        Point,
        MultiPoint,
        LineString,
        MultiLineString,
        Polygon,
        MultiPolygon,
        GeometryCollection,
        Feature,
        FeatureCollection
    }
}

namespace GeoJSON.Net.Feature
{
    public class FeatureCollection
    {
        public FeatureCollection()
        {
            Features = new List<Feature>();
        }

        [JsonProperty("features")]
        public List<Feature> Features { get; set; }
    }

    public class Feature
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("geometry")]
        [JsonConverter(typeof(GeometryConverter))]
        public IGeometryObject Geometry { get; set; }

        [JsonProperty("properties")]
        public Dictionary<string, object> Properties { get; set; }
    }
}

namespace GeoJSON.Net.Geometry
{
    public interface IGeometryObject
    {
        GeoJSONObjectType Type { get; }
    }

    public interface IPosition
    {
    }

    public class GeographicPosition : IPosition
    {
        public GeographicPosition(double latitude, double longitude, double? altitude = null)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public double? Altitude { get; private set; }
    }

    public class Point : IGeometryObject
    {
        public Point(IPosition coordinates)
        {
            Coordinates = coordinates;
        }

        public GeoJSONObjectType Type
        {
            get { return GeoJSONObjectType.Point; }
        }

        public IPosition Coordinates { get; private set; }
    }

    internal class OtherGeometry : IGeometryObject
    {
        public GeoJSONObjectType Type { get; set; }
    }

    /// <summary>
    /// Reads a GeoJSON geometry: a point's coordinates are [longitude, latitude, altitude?].
    /// </summary>
    internal class GeometryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(IGeometryObject).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var o = JToken.ReadFrom(reader) as JObject;
            if (o == null)
            {
                return null;
            }

            var type = (GeoJSONObjectType)Enum.Parse(typeof(GeoJSONObjectType), (string)o["type"], true);
            if (type != GeoJSONObjectType.Point)
            {
                return new OtherGeometry { Type = type };
            }

            var c = (JArray)o["coordinates"];
            return new Point(new GeographicPosition((double)c[1], (double)c[0], c.Count > 2 ? (double?)c[2] : null));
        }

        /// <summary>
        /// With writing switched off, Newtonsoft serializes a geometry by its default object rules,
        /// not as GeoJSON, unlike GeoJSON.Net, which writes GeoJSON geometry.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
