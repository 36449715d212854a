using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface for building new streams with a search path and same configuration
    /// </summary>
    public interface IStreamInfoBuilder
    {
        /// <summary>
        /// Search Path for new StreamInfos
        /// </summary>
        IEnumerable<DirectoryInfo> SearchPath { get; }

        /// <summary>
        /// Returns all streams from the search path.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IStreamInfo> All();

        /// <summary>
        /// Returns all streams from a specific diretory.
        /// </summary>
        /// <param name="directory">The directory to search in.</param>
        /// <returns>Streams from a directory</returns>
        IEnumerable<IStreamInfo> Directory(DirectoryInfo directory);

        /// <summary>
        /// Returns a list of all streams of a given type at a given location. Hides the type check from the calling object.
        /// </summary>
        /// <param name="type">Type of the stream</param>
        /// <param name="location">Location of the stream</param>
        /// <returns>All streams of a given type at a given location.</returns>
        IEnumerable<IStreamInfo> New(Type type, FileInfo location);

        /// <summary>
        /// Returns a collection of IStreamInfos. Hides the instance checks from the calling object.
        /// </summary>
        /// <returns>An enumerable of all stream infos found</returns>
        IEnumerable<List<ToolStripItem>> CreateToolStripItemGroups();
    }
}
