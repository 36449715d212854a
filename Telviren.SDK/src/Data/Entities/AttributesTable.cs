using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// Attributes in the order they were added. A second attribute with a name already present
    /// throws; the indexer gives null for a name that is absent.
    /// </summary>
    public class AttributesTable : IAttributesTable
    {
        private readonly List<IAttribute> _attributes = new List<IAttribute>();

        public int Count
        {
            get { return _attributes.Count; }
        }

        public IAttribute this[string name]
        {
            get { return _attributes.FirstOrDefault(x => x.Name == name); }
        }

        public void Add(IAttribute attribute)
        {
            if (this[attribute.Name] != null)
                throw new ArgumentException("Attribute '" + attribute.Name + "' already exists.");
            _attributes.Add(attribute);
        }

        public void Add(string name, object value)
        {
            Add(new Attribute(name, value));
        }

        public bool Remove(string name)
        {
            return _attributes.RemoveAll(x => x.Name == name) > 0;
        }

        public void Clear()
        {
            _attributes.Clear();
        }

        public IEnumerator<IAttribute> GetEnumerator()
        {
            return _attributes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
