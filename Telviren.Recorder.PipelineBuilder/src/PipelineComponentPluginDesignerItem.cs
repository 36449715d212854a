/*
 * Designer item backed by a pipeline component plugin, whose sending and receiving flags decide
 * which incoming links it accepts.
 */
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.PipelineBuilder
{
    public class PipelineComponentPluginDesignerItem : DesignerItem
    {
        public IPipelineComponentPlugin PipelineComponentPlugin { get; private set; }

        public PipelineComponentPluginDesignerItem(IPipelineComponentPlugin pipelineComponentPlugin)
        {
            PipelineComponentPlugin = pipelineComponentPlugin;
        }

        /// <summary>
        /// Grabbers may always connect in. Another plugin item may connect only if this plugin
        /// receives and the source plugin sends; any other item type is refused.
        /// </summary>
        internal override bool AcceptsConnectionsFrom(DesignerItem source)
        {
            if (source is GrabberDesignerItem)
            {
                return true;
            }
            var plugin = source as PipelineComponentPluginDesignerItem;
            return plugin != null && PipelineComponentPlugin.IsReceiving && plugin.PipelineComponentPlugin.IsSending ;
        }
    }
}
