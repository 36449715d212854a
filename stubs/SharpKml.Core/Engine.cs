// Stand-in for SharpKml (SharpKml.Engine): KmlFile reads and writes the elements of this stand-in
// as KML 2.2 XML.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public class KmlFile
    {
        private static readonly XNamespace Ns = "http://www.opengis.net/kml/2.2";
        private static readonly XNamespace Gx = "http://www.google.com/kml/ext/2.2";
        private static readonly XNamespace AtomNs = "http://www.w3.org/2005/Atom";
        private static readonly CultureInfo C = CultureInfo.InvariantCulture;

        private KmlFile(Element root) { Root = root; }

        public Element Root { get; private set; }

        /// <summary>The element is used as it is; this stand-in never copies it.</summary>
        public static KmlFile Create(Element root, bool duplicate) { return new KmlFile(root); }

        /// <summary>Reads a KML document; XML that is not KML throws.</summary>
        public static KmlFile Load(Stream input)
        {
            var root = XDocument.Load(input).Root;
            if (root == null || root.Name != Ns + "kml") throw new InvalidDataException("Not a KML 2.2 document.");
            // Only Document, Folder and Placemark elements become features here; any other child,
            // such as a NetworkLink or GroundOverlay, is skipped, unlike SharpKml, which reads
            // every KML feature type.
            var feature = root.Elements().Select(ReadFeature).FirstOrDefault(f => f != null);
            return new KmlFile(new Kml { Feature = feature });
        }

        public void Save(Stream output)
        {
            var kml = Root as Kml ?? new Kml { Feature = Root as Dom.Feature };
            var xml = new XElement(Ns + "kml", new XAttribute(XNamespace.Xmlns + "gx", Gx), new XAttribute(XNamespace.Xmlns + "atom", AtomNs));
            if (kml.Feature != null) xml.Add(Write(kml.Feature));
            new XDocument(new XDeclaration("1.0", "utf-8", null), xml).Save(output);
        }

        private static XElement Write(Dom.Feature f)
        {
            // Every feature that is neither a Document nor a Folder is written as a Placemark in
            // this stub, whereas SharpKml writes each feature type under its own element name.
            var x = new XElement(Ns + (f is Document ? "Document" : f is Folder ? "Folder" : "Placemark"));
            if (f.Name != null) x.Add(new XElement(Ns + "name", f.Name));
            if (f.AtomLink != null) x.Add(new XElement(AtomNs + "link", new XAttribute("href", f.AtomLink.Href.OriginalString)));
            if (f.GXBalloonVisibility.HasValue) x.Add(new XElement(Gx + "balloonVisibility", f.GXBalloonVisibility.Value ? 1 : 0));
            foreach (var style in f.Styles.OfType<Style>())
            {
                var s = new XElement(Ns + "Style");
                if (style.Line != null)
                {
                    var l = new XElement(Ns + "LineStyle");
                    if (style.Line.Color.HasValue) l.Add(new XElement(Ns + "color", style.Line.Color.Value.ToString()));
                    if (style.Line.Width.HasValue) l.Add(new XElement(Ns + "width", style.Line.Width.Value.ToString(C)));
                    s.Add(l);
                }
                x.Add(s);
            }
            if (f.ExtendedData != null)
                x.Add(new XElement(Ns + "ExtendedData", f.ExtendedData.Data.Select(d =>
                    new XElement(Ns + "Data", new XAttribute("name", d.Name ?? ""), new XElement(Ns + "value", d.Value)))));
            if (f is Placemark p && p.Geometry != null) x.Add(Write(p.Geometry));
            if (f is Container c) x.Add(c.Features.Select(Write));
            return x;
        }

        private static XElement Write(Dom.Geometry g)
        {
            if (g is Dom.Point p) return new XElement(Ns + "Point", new XElement(Ns + "coordinates", Write(p.Coordinate)));
            if (g is LineString l) return new XElement(Ns + "LineString", new XElement(Ns + "coordinates", string.Join(" ", l.Coordinates.Select(Write))));
            // Geometries other than Point and LineString throw here, while SharpKml writes the
            // others, such as Polygon, as well.
            throw new NotSupportedException(g.GetType().Name);
        }

        private static string Write(Vector v)
        {
            var s = v.Longitude.ToString("R", C) + "," + v.Latitude.ToString("R", C);
            return v.Altitude.HasValue ? s + "," + v.Altitude.Value.ToString("R", C) : s;
        }

        private static Dom.Feature ReadFeature(XElement x)
        {
            Dom.Feature f;
            if (x.Name == Ns + "Document") f = new Document();
            else if (x.Name == Ns + "Folder") f = new Folder();
            else if (x.Name == Ns + "Placemark") f = new Placemark { Geometry = x.Elements().Select(ReadGeometry).FirstOrDefault(g => g != null) };
            else return null;

            // Only the name, Atom link, gx:balloonVisibility, LineStyle and ExtendedData are read;
            // other content such as a description is dropped, which SharpKml keeps.
            f.Name = (string)x.Element(Ns + "name");
            var link = x.Element(AtomNs + "link");
            if (link != null) f.AtomLink = new Dom.Atom.Link { Href = new Uri((string)link.Attribute("href"), UriKind.RelativeOrAbsolute) };
            var balloon = x.Element(Gx + "balloonVisibility");
            if (balloon != null) f.GXBalloonVisibility = balloon.Value.Trim() == "1";
            foreach (var s in x.Elements(Ns + "Style"))
            {
                var style = new Style();
                var l = s.Element(Ns + "LineStyle");
                if (l != null)
                {
                    style.Line = new LineStyle();
                    if (l.Element(Ns + "color") != null) style.Line.Color = Color32.Parse(l.Element(Ns + "color").Value);
                    if (l.Element(Ns + "width") != null) style.Line.Width = double.Parse(l.Element(Ns + "width").Value, C);
                }
                f.AddStyle(style);
            }
            var ed = x.Element(Ns + "ExtendedData");
            if (ed != null)
            {
                f.ExtendedData = new ExtendedData();
                foreach (var d in ed.Elements(Ns + "Data"))
                    f.ExtendedData.AddData(new Data { Name = (string)d.Attribute("name"), Value = (string)d.Element(Ns + "value") });
            }
            if (f is Container c)
                foreach (var child in x.Elements().Select(ReadFeature).Where(child => child != null))
                    c.AddFeature(child);
            return f;
        }

        private static Dom.Geometry ReadGeometry(XElement x)
        {
            var coordinates = (string)x.Element(Ns + "coordinates") ?? "";
            var points = coordinates.Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(ReadVector).ToList();
            if (x.Name == Ns + "Point") return new Dom.Point { Coordinate = points.Single() };
            if (x.Name == Ns + "LineString")
            {
                var line = new LineString { Coordinates = new CoordinateCollection() };
                points.ForEach(line.Coordinates.Add);
                return line;
            }
            return null;
        }

        private static Vector ReadVector(string text)
        {
            var v = text.Split(',').Select(n => double.Parse(n, C)).ToArray();
            return v.Length > 2 ? new Vector(v[1], v[0], v[2]) : new Vector(v[1], v[0]);
        }
    }
}
