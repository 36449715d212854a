// Stand-in for CsvHelper 2.x: a class map binds a record type's properties to CSV columns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CsvHelper.Configuration
{
    public abstract class CsvClassMap
    {
        private readonly List<CsvPropertyMap> _propertyMaps = new List<CsvPropertyMap>();

        internal abstract Type RecordType { get; }

        /// <summary>The mapped properties in column order: an explicit Index, else the mapping order.</summary>
        internal IEnumerable<CsvPropertyMap> Columns
        {
            get { return _propertyMaps.Select((map, order) => new { map, order }).OrderBy(m => m.map.ColumnIndex ?? m.order).Select(m => m.map); }
        }

        /// <summary>
        /// A property without an Index reads the column at its mapping position, whatever the
        /// header row says. CsvHelper instead matches such a property to the header column that has
        /// its name.
        /// </summary>
        internal int ColumnOf(CsvPropertyMap map)
        {
            return map.ColumnIndex ?? _propertyMaps.IndexOf(map);
        }

        protected CsvPropertyMap AddMap(PropertyInfo property)
        {
            var map = new CsvPropertyMap(property);
            _propertyMaps.Add(map);
            return map;
        }

        internal static CsvClassMap AutoMap(Type recordType)
        {
            var map = new AutoClassMap(recordType);
            foreach (var property in recordType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                map.AddMap(property);
            }
            return map;
        }

        private class AutoClassMap : CsvClassMap
        {
            private readonly Type _recordType;

            internal AutoClassMap(Type recordType)
            {
                _recordType = recordType;
            }

            internal override Type RecordType { get { return _recordType; } }
        }
    }

    public abstract class CsvClassMap<T> : CsvClassMap
    {
        internal override Type RecordType { get { return typeof(T); } }

        protected CsvPropertyMap Map(Expression<Func<T, object>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            var property = (body as MemberExpression)?.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("Not a property: " + expression, "expression");
            }
            return AddMap(property);
        }
    }
}
