using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Factory to create StreamInfo objects using the search path from the given StreamInfoBuilder.
    /// </summary>
    public interface IStreamInfoFactory
    {
        /// <summary>
        /// Returns a collection of StreamInfos.
        /// </summary>
        /// <param name="app">Application class of the program.</param>
        /// <param name="builder">StreamInfo builder to use.</param>
        /// <returns>A collection of StreamInfos</returns>
        IEnumerable<IStreamInfo> Create(IApplication app, IStreamInfoBuilder builder);

        /// <summary>
        /// Returns a collection of StreamInfos.
        /// </summary>
        /// <param name="type">Stream type that should be returned.</param>
        /// <param name="location">Location to create StreamInfos for.</param>
        /// <param name="app">Application class of the program.</param>
        /// <param name="builder">StreamInfo builder to use.</param>
        /// <returns>A collection of StreamInfos</returns>
        IEnumerable<IStreamInfo> New(Type type, FileInfo location, IApplication app, IStreamInfoBuilder builder);

        /// <summary>
        /// Returns a collection of ToolStripItems from the toolstrip item factories.
        /// </summary>
        /// <returns>A collection of ToolStripItems</returns>
        IEnumerable<ToolStripItem> CreateToolStripItems();

        /// <summary>
        /// Returns if a ToolStripItem should be enabled for the current selected stream type
        /// </summary>
        /// <param name="item">ToolStripItem that is checked</param>
        /// <param name="selectedStream">Selected steam</param>
        /// <returns><code>true</code> if the item should be enabled, otherwise <code>false</code></returns>
        bool IsToolStripItemEnabledForStream(ToolStripItem item, IStreamInfo selectedStream);
    }
}
