using Microsoft.Win32;
using Telviren.Recorder.PipelineBuilder.Interfaces;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    /// <summary>
    /// Picks a file on this machine; Result is its full path.
    /// </summary>
    public class LocalFileBrowser : IEditorDialog
    {
        public IController Controller { set { } }

        public object Result { get; private set; }

        public bool? ShowDialog()
        {
            var dialog = new OpenFileDialog();
            var result = dialog.ShowDialog();
            if (result == true) Result = dialog.FileName;
            return result;
        }
    }
}
