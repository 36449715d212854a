// Stand-in for CsvHelper 2.x: one property's column, its format and its type converter.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using CsvHelper.TypeConversion;

namespace CsvHelper.Configuration
{
    public class CsvPropertyMap
    {
        private DefaultTypeConverter _converter;
        private string _format;

        internal CsvPropertyMap(PropertyInfo property)
        {
            Property = property;
        }

        internal PropertyInfo Property { get; private set; }

        internal int? ColumnIndex { get; private set; }

        public CsvPropertyMap Index(int index)
        {
            ColumnIndex = index;
            return this;
        }

        /// <summary>The format that the value is written with.</summary>
        public CsvPropertyMap TypeConverterOption(string format)
        {
            _format = format;
            return this;
        }

        public CsvPropertyMap TypeConverter<T>() where T : DefaultTypeConverter, new()
        {
            _converter = new T();
            return this;
        }

        /// <summary>
        /// A converter set through TypeConverter is not used when writing. Here the value is
        /// written with the format through IFormattable, or else with Convert.ToString, whereas
        /// CsvHelper writes through the converter.
        /// </summary>
        internal string ConvertToString(object value, CultureInfo culture)
        {
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(_format, culture) : Convert.ToString(value, culture);
        }

        internal object ConvertFromString(string text, CultureInfo culture)
        {
            if (_converter != null)
            {
                return _converter.ConvertFromString(new TypeConverterOptions { CultureInfo = culture, Format = _format }, text);
            }
            return TypeDescriptor.GetConverter(Property.PropertyType).ConvertFromString(null, culture, text);
        }
    }
}
