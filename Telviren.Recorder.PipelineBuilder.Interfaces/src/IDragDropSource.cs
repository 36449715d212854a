using System.Windows;

namespace Telviren.Recorder.PipelineBuilder.Interfaces
{
    /// <summary>
    /// Tells whether a dragged toolbox entry may be dropped on the element under the mouse; when it
    /// may not, message says why.
    /// </summary>
    public interface IDragDropSource
    {
        bool IsValidDropTarget(DependencyObject target, out string message);
    }
}
