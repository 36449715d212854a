/*
 * Holds the converted property values per grabber name, as gathered by GrabberPropertiesManager,
 * and answers lookups by grabber name and property name. Add, GrabberNames and the lookups lock
 * the map, so lookups can run while values are still being added.
 */
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking.EventArgs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public class GetPropertiesResult
    {
        private readonly Dictionary<string, Dictionary<string, object>> _values = new Dictionary<string, Dictionary<string, object>>();

        public int Count
        {
            get
            {
                return _values.Count;
            }
        }

        public ReadOnlyCollection<string> GrabberNames
        {
            get
            {
                lock (_values)
                {
                    // Returns a copy of the names, so later adds do not change it.
                    return _values.Keys.ToList().AsReadOnly();
                }
            }
        }

        internal void Add(GrabberInstance grabber, Dictionary<string, object> propertyValues)
        {
            lock (_values)
            {
                // A second grabber with the same name makes Dictionary.Add throw
                // ArgumentException.
                _values.Add(grabber.Name, propertyValues);
            }
        }

        public bool TryGetPropertyValue(string grabberName, IProperty property, out object value)
        {
            return TryGetPropertyValue(grabberName, property.Name, out value);
        }

        /// <summary>
        /// Returns false with a null value when either the grabber or the property is missing. A
        /// stored null, as left by a failed conversion, still returns true.
        /// </summary>
        public bool TryGetPropertyValue(string grabberName, string propertyName, out object value)
        {
            value = null;

            lock (_values)
            {
                Dictionary<string, object> items;

                if (_values.TryGetValue(grabberName, out items))
                {
                    object o;

                    if (items.TryGetValue(propertyName, out o))
                    {
                        value = o;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
