using System;
using System.Collections.Generic;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Video import with metadata to a recording
    /// </summary>
    public interface IVideoImporter
    {
        /// <summary>
        /// raised when the importer is loaded with meta data
        /// </summary>
        event EventHandler MetadataRead;

        /// <summary>
        /// Eventhandler for setting file in importer directly
        /// </summary>
        event EventHandler MetadataFileSet;

        /// <summary>
        /// Mapping for the imported metadata to the internal used metadata data types
        /// </summary>
        Dictionary<string, string> Mappings { get; set; }

        /// <summary>
        /// All meta data entries
        /// </summary>
        IEnumerable<IVideoMetadata> MetaData { get; }

        /// <summary>
        /// Path of the imported metadata file
        /// </summary>
        string MetaDataFile { get; }
        
        /// <summary>
        /// Free-form string with no enum behind it, so any code that compares it must match the
        /// exact text.
        /// </summary>
        string MetadataType { get; }
        
        /// <summary>
        /// Name of the importer - shown in ui
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Free-form string like MetadataType, so any code that compares it must match the exact
        /// text.
        /// </summary>
        string VideoType { get; }

        /// <summary>
        /// metadata reader
        /// </summary>
        IMetadataReader MetadataReader { get; }

        /// <summary>
        /// Connect to Parent
        /// </summary>
        /// <param name="parent"></param>
        void Connect(IVideoImportMethod parent);

        /// <summary>
        /// ReadMetaData data
        /// </summary>
        /// <param name="metaDataFile">Metadatafile</param>
        void ReadMetaData(string metaDataFile);
    }
}
