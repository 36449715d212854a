/*
 * Parses the CSV timestamp column into a DateTime with the invariant culture, trying two exact
 * formats and falling back to CsvHelper's default conversion when neither matches.
 */
using CsvHelper.TypeConversion;
using System;
using System.Globalization;

namespace Telviren.Import.Video.Typhoon
{
    class TyphoonDateTimeConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(TypeConverterOptions options, string text)
        {
            CultureInfo provider = CultureInfo.InvariantCulture;
            // The second format takes a one-digit hour, so "20190305 9:04:05:123" parses, and
            // milliseconds follow a colon rather than a dot.
            String[] formats = { "yyyyMMdd HH:mm:ss:fff", "yyyyMMdd H:mm:ss:fff" };
            try
            {
                return DateTime.ParseExact(text, formats, provider, System.Globalization.DateTimeStyles.None);
            }
            catch (Exception)
            {
                return base.ConvertFromString(options, text);
            }
        }

        public override bool CanConvertFrom(Type type)
        {
            return type == typeof(string);
        }
    }
}
