// Stand-in for CsvHelper 2.x: reads records row by row through the class maps; CsvHelper 7's
// parser splits the rows (see CsvHelper7.cs).
using System;
using System.IO;
using CsvHelper.Configuration;

namespace CsvHelper
{
    public class CsvReader : IDisposable
    {
        private readonly TextReader _reader;
        private readonly CsvConfiguration _configuration;
        private readonly object _parser;
        private bool _headerRead;
        private string[] _row;

        public CsvReader(TextReader reader, CsvConfiguration configuration)
        {
            _reader = reader;
            _configuration = configuration;
            _parser = CsvHelper7.CreateParser(reader, configuration.CultureInfo);
        }

        /// <summary>Moves to the next record, past the header row first; false at the end.</summary>
        public bool Read()
        {
            if (_configuration.HasHeaderRecord && !_headerRead)
            {
                _headerRead = true;
                if (CsvHelper7.ReadRow(_parser) == null)
                {
                    return false;
                }
            }
            _row = CsvHelper7.ReadRow(_parser);
            return _row != null;
        }

        public T GetRecord<T>() where T : new()
        {
            var map = _configuration.MapFor(typeof(T));
            var record = new T();
            foreach (var column in map.Columns)
            {
                var index = map.ColumnOf(column);
                if (index < _row.Length)
                {
                    column.Property.SetValue(record, column.ConvertFromString(_row[index], _configuration.CultureInfo));
                }
            }
            return record;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
