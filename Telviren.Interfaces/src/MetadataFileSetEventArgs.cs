using System;
namespace Telviren.Interfaces
{
    /// <summary>
    /// Custom EventArgs class to pass metdata file in case of file set
    /// </summary>
    public class MetadataFileSetEventArgs : EventArgs
    {
        /// <summary>
        /// Meta data file path
        /// </summary>
        public String MetaDataFile { get; set; }
    }
}
