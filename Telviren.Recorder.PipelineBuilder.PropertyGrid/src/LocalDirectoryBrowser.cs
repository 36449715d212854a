using System.Windows.Forms;
using Telviren.Recorder.PipelineBuilder.Interfaces;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    /// <summary>
    /// Picks a folder on this machine; Result is its full path.
    /// </summary>
    public class LocalDirectoryBrowser : IEditorDialog
    {
        public IController Controller { set { } }

        public object Result { get; private set; }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK) return false;
                Result = dialog.SelectedPath;
                return true;
            }
        }
    }
}
