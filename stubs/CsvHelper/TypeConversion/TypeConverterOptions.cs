// Stand-in for CsvHelper 2.x: the culture and format that a converter is given.
using System.Globalization;

namespace CsvHelper.TypeConversion
{
    public class TypeConverterOptions
    {
        public CultureInfo CultureInfo { get; set; }

        public string Format { get; set; }
    }
}
