using System.Windows.Controls;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    /// <summary>
    /// A folder of the recorder's disk in the RemoteDirectoryBrowser, with its path from the root.
    /// </summary>
    public class FileSystemTreeViewItem : TreeViewItem
    {
        public FileSystemTreeViewItem(IFileSystemEntry entry, string fullPath)
        {
            Entry = entry;
            FullPath = fullPath;
        }

        public IFileSystemEntry Entry { get; private set; }
        public string FullPath { get; private set; }
    }
}
