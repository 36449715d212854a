/*
 * Restricts where a file writer may be dropped. UtilityMethods.FindAncestor must return a
 * RecordingLocationDesignerItem for the target. Otherwise the drop is refused, and the message
 * explains why.
 */
using Telviren.Recorder.PipelineBuilder.Components;
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Telviren.SDK.Recorder.Data;
using System.Windows;

namespace Telviren.Recorder.PipelineBuilder.DragDrop
{
    internal class FileWriterDragDropLogicProvider : IDragDropLogicProvider, IDragDropSource
    {
        public bool IsValidDropTarget(DependencyObject target, out string message)
        {
            RecordingLocationDesignerItem recLoc = UtilityMethods.FindAncestor<RecordingLocationDesignerItem>(target);
            if (recLoc != null)
            {
                message = null;
                return true;
            }
            else
            {
                // This text is for the user; a successful check leaves the message null.
                message = "A file writer can only be dropped onto a recording location";
                return false;
            }
        }
    }
}
