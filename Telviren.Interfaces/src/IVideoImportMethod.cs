using System;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface for video import method with all variables needed for video import
    /// </summary>
    public interface IVideoImportMethod
    {
        /// <summary>
        /// Used metadata file
        /// </summary>
        string MetaDataFile { get; set; }

        /// <summary>
        /// Used video file
        /// </summary>
        string VideoFile { get; set; }

        /// <summary>
        /// Used metadata entry for starting the import
        /// </summary>
        IVideoMetadata Start { get; set; }

        /// <summary>
        /// Raised when a metadata file has been set
        /// </summary>
        event EventHandler<MetadataFileSetEventArgs> MetadataFileSet;
    }
}
