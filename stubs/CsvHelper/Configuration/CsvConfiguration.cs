// Stand-in for CsvHelper 2.x: the configuration that the readers and writers take, with the
// class maps registered for the record types.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CsvHelper.Configuration
{
    public class CsvConfiguration
    {
        private readonly Dictionary<Type, CsvClassMap> _maps = new Dictionary<Type, CsvClassMap>();

        public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;

        public bool HasHeaderRecord { get; set; } = true;

        public void RegisterClassMap<TMap>() where TMap : CsvClassMap, new()
        {
            RegisterClassMap(new TMap());
        }

        public void RegisterClassMap(CsvClassMap map)
        {
            _maps[map.RecordType] = map;
        }

        /// <summary>The map registered for the type, or one of its public properties in order.</summary>
        internal CsvClassMap MapFor(Type recordType)
        {
            CsvClassMap map;
            return _maps.TryGetValue(recordType, out map) ? map : CsvClassMap.AutoMap(recordType);
        }
    }
}
