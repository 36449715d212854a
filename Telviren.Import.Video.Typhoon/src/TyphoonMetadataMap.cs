/*
 * Maps CSV columns by zero-based index onto VideoMetadata and skips columns 1–3, 7 and 9; the
 * timestamp in column 0 goes through TyphoonDateTimeConverter.
 */
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Telviren.Import.Video.Data;

namespace Telviren.Import.Video.Typhoon
{
    
    public sealed class TyphoonMetadataMap : CsvClassMap<VideoMetadata>
    {
        public TyphoonMetadataMap()
        {
            base.Map(m => m.Stamp).Index(0).TypeConverter<TyphoonDateTimeConverter>();
            Map(m => m.Altitude).Index(4);
            Map(m => m.Latitude).Index(5);
            Map(m => m.Longitude).Index(6);
            Map(m => m.Gps_Used).Index(8);
            Map(m => m.Satellites_Num).Index(10);
            Map(m => m.Roll).Index(11);            
            Map(m => m.Azimuth).Index(12);
            // TyphoonImporter overwrites the Pitch mapped here with a fixed value after reading
            // each row.
            Map(m => m.Pitch).Index(13);
        }
    }
}
