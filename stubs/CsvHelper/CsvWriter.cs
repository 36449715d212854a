// Stand-in for CsvHelper 2.x: writes a header and records through the class maps, each as one
// row; CsvHelper 7's writer quotes and joins the fields (see CsvHelper7.cs).
using System;
using System.IO;
using System.Linq;
using CsvHelper.Configuration;

namespace CsvHelper
{
    public class CsvWriter
    {
        private readonly CsvConfiguration _configuration;
        private readonly object _writer;

        public CsvWriter(TextWriter writer, CsvConfiguration configuration)
        {
            _configuration = configuration;
            _writer = CsvHelper7.CreateWriter(writer, configuration.CultureInfo);
        }

        public void WriteHeader(Type type)
        {
            CsvHelper7.WriteRow(_writer, _configuration.MapFor(type).Columns.Select(c => c.Property.Name).ToArray());
        }

        public void WriteRecord<T>(T record)
        {
            var culture = _configuration.CultureInfo;
            CsvHelper7.WriteRow(_writer, _configuration.MapFor(typeof(T)).Columns.Select(c => c.ConvertToString(c.Property.GetValue(record), culture)).ToArray());
        }
    }
}
