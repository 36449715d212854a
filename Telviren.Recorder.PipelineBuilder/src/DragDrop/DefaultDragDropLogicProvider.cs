/*
 * Accepts any drop target and returns no message. The factory returns it for every plugin except
 * the file writer.
 */
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Telviren.SDK.Recorder.Data;
using System.Windows;

namespace Telviren.Recorder.PipelineBuilder.DragDrop
{
    public class DefaultDragDropLogicProvider : IDragDropLogicProvider, IDragDropSource
    {
        public bool IsValidDropTarget(DependencyObject target, out string message)
        {
            message = null;
            return true;
        }
    }
}
