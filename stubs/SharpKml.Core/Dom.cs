// Stand-in for SharpKml (SharpKml.Dom, SharpKml.Dom.Atom): the KML elements Telviren.SDK builds and
// reads: documents, placemarks, points, line strings, styles and extended data.
using System;
using System.Collections.Generic;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public abstract class Element
    {
    }

    public class Kml : Element
    {
        public Feature Feature { get; set; }
    }

    public abstract class Feature : Element
    {
        private readonly List<StyleSelector> _styles = new List<StyleSelector>();

        public string Name { get; set; }
        public ExtendedData ExtendedData { get; set; }
        public bool? GXBalloonVisibility { get; set; }
        public Atom.Link AtomLink { get; set; }
        public IEnumerable<StyleSelector> Styles { get { return _styles; } }

        public void AddStyle(StyleSelector style) { _styles.Add(style); }
    }

    public abstract class Container : Feature
    {
        private readonly List<Feature> _features = new List<Feature>();

        public IEnumerable<Feature> Features { get { return _features; } }

        /// <summary>
        /// Unlike SharpKml, which records the container as the feature's parent and throws
        /// InvalidOperationException when the feature already belongs to another element, this stub
        /// tracks no parent, so one feature can be added to several containers.
        /// </summary>
        public void AddFeature(Feature feature) { _features.Add(feature); }
    }

    public class Document : Container
    {
    }

    public class Folder : Container
    {
    }

    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }
    }

    public abstract class Geometry : Element
    {
    }

    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }
    }

    public class LineString : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }
    }

    public class CoordinateCollection : Element, IEnumerable<Vector>
    {
        private readonly List<Vector> _points = new List<Vector>();

        public int Count { get { return _points.Count; } }
        public void Add(Vector point) { _points.Add(point); }
        public IEnumerator<Vector> GetEnumerator() { return _points.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ExtendedData : Element
    {
        private readonly List<Data> _data = new List<Data>();

        public IEnumerable<Data> Data { get { return _data; } }

        public void AddData(Data data) { _data.Add(data); }
    }

    public class Data : Element
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public abstract class StyleSelector : Element
    {
    }

    public class Style : StyleSelector
    {
        public LineStyle Line { get; set; }
    }

    public abstract class ColorStyle : Element
    {
        public Color32? Color { get; set; }
    }

    public class LineStyle : ColorStyle
    {
        public double? Width { get; set; }
    }
}

namespace SharpKml.Dom.Atom
{
    public class Link : Element
    {
        public Uri Href { get; set; }
    }
}
