/*
 * Chooses drag-and-drop validation by plugin name. "FileWriter", compared without regard to case,
 * gets the file-writer rules, and every other name gets the permissive default. A new provider is
 * created on each call.
 */
using Telviren.Recorder.PipelineBuilder.Interfaces;
using Telviren.SDK.Recorder.Data;
using System;

namespace Telviren.Recorder.PipelineBuilder.DragDrop
{
    public static class DragDropLogicProviderFactory
    {
        public static IDragDropLogicProvider GetDragDropLogicProvider(PipelineComponentPlugin plugin) 
        {
            if (plugin.Name.Equals("FileWriter", StringComparison.OrdinalIgnoreCase))
            {
                return new FileWriterDragDropLogicProvider();
            }

            return new DefaultDragDropLogicProvider();
        }
    }
}
