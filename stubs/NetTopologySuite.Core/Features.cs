// Stand-in for NetTopologySuite 1.x (NetTopologySuite.Features): a feature is a geometry with an
// attribute table of named values kept in insertion order.
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;

namespace NetTopologySuite.Features
{
    public interface IAttributesTable
    {
        int Count { get; }
        void AddAttribute(string attributeName, object value);
        object this[string attributeName] { get; set; }
        bool Exists(string attributeName);
        string[] GetNames();
        object[] GetValues();
    }

    [Serializable]
    public class AttributesTable : IAttributesTable
    {
        private readonly List<KeyValuePair<string, object>> _attributes = new List<KeyValuePair<string, object>>();

        public int Count { get { return _attributes.Count; } }

        /// <summary>A name already present throws.</summary>
        public void AddAttribute(string attributeName, object value)
        {
            if (Exists(attributeName)) throw new ArgumentException("Attribute " + attributeName + " already exists.");
            _attributes.Add(new KeyValuePair<string, object>(attributeName, value));
        }

        public object this[string attributeName]
        {
            get
            {
                var i = IndexOf(attributeName);
                if (i < 0) throw new ArgumentException("Attribute " + attributeName + " does not exist.");
                return _attributes[i].Value;
            }
            set
            {
                var i = IndexOf(attributeName);
                if (i < 0) AddAttribute(attributeName, value);
                else _attributes[i] = new KeyValuePair<string, object>(attributeName, value);
            }
        }

        public bool Exists(string attributeName) { return IndexOf(attributeName) >= 0; }
        public string[] GetNames() { return _attributes.Select(a => a.Key).ToArray(); }
        public object[] GetValues() { return _attributes.Select(a => a.Value).ToArray(); }

        /// <summary>
        /// Lookups scan the list, so each costs time in proportion to Count. A null name is matched
        /// like any other: Exists gives false, and AddAttribute stores it. NetTopologySuite keeps
        /// attributes in a hashed table, where a null name throws ArgumentNullException.
        /// </summary>
        private int IndexOf(string name) { return _attributes.FindIndex(a => a.Key == name); }
    }

    [Serializable]
    public class Feature
    {
        public Feature() { }
        public Feature(IGeometry geometry, IAttributesTable attributes) { Geometry = geometry; Attributes = attributes; }

        public IGeometry Geometry { get; set; }
        public IAttributesTable Attributes { get; set; }
    }
}
