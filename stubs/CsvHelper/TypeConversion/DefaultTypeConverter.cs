// Stand-in for CsvHelper 2.x: the base of the custom converters, which turns no text into a value.
using System;

namespace CsvHelper.TypeConversion
{
    public class DefaultTypeConverter
    {
        public virtual object ConvertFromString(TypeConverterOptions options, string text)
        {
            throw new NotSupportedException("The text \"" + text + "\" cannot be converted.");
        }

        public virtual bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
