using System.Data;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Metdata reader interface
    /// </summary>
    public interface IMetadataReader
    {
        /// <summary>
        /// File with the metadata
        /// </summary>
        string MetadataFile { get; set; }

        /// <summary>
        /// Reads the metadata recursive
        /// </summary>
        /// <param name="hasHeader">True if the metadata has a header</param>
        /// <param name="delimiter">Delimiter of metadata (default: ",")</param>
        /// <returns></returns>
        DataTable ReadMetadada(bool hasHeader, string delimiter = ",");
    }
}
