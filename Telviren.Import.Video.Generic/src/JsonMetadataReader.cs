/*
 * Supplies the reader that MetadataReaderFactory creates for ".json" files; reading returns a new
 * DataTable without columns or rows.
 */
using Telviren.Interfaces;
using System.Data;

namespace Telviren.Import.Video.Generic
{
    internal class JsonMetadataReader : IMetadataReader
    {
        public string MetadataFile
        {
            get;
            set;
        }

        public DataTable ReadMetadada(bool hasHeader, string delimiter = "")
        {
            return new DataTable();
        }
    }
}
