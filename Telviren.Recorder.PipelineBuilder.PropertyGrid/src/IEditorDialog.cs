/*
 * Declares the contract a property-grid browse button uses to open a dialog, give it the
 * controller and read its chosen value.
 */
using Telviren.Recorder.PipelineBuilder.Interfaces;

namespace Telviren.Recorder.PipelineBuilder.PropertyGrid
{
    public interface IEditorDialog
    {
        IController Controller { set; }
        object Result { get; }
        bool? ShowDialog();
    }
}
