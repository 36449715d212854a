using System;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Internal
{
    /// <summary>
    /// Convert value in attributes table to actual value
    /// </summary>
    /// <typeparam name="T">Type of object that you want back</typeparam>
    public class AttributesTableToValueConverter<T>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="table">Attributes table from an attribute node</param>
        /// <param name="name">Name of the attribute</param>
        public AttributesTableToValueConverter(IAttributesTable table, string name)
        {
            _table = table;
            _name = name;
        }

        /// <summary>
        /// Test wether the attribute is assigned in the first place
        /// </summary>
        public bool Assigned{
            // This is false both when the attribute is absent and when its value is not exactly of
            // type T.
            get{return _table[_name] != null && _table[_name].Value is T; }
        }

        /// <summary>
        /// The value of the attribute, or the default value if it is not assigned
        /// </summary>
        public T Value{
            get{
                var attribute = _table[_name];
                // The type test is exact. For example, an attribute holding a boxed int read as
                // long gives 0, the same as an unassigned one. Check Assigned to tell the two
                // cases apart.
                return attribute != null && attribute.Value is T ? (T)attribute.Value : default(T);
            }
        }

        private readonly IAttributesTable _table;
        private readonly string _name;

    }
}
