/*
 * A designer item that carries a grabber plugin and decides which source items may connect into
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.Recorder.PipelineBuilder.Components;

namespace Telviren.Recorder.PipelineBuilder
{
    public class GrabberDesignerItem : DesignerItem
    {
        public IGrabberPlugin GrabberPlugin { get; private set; }

        public GrabberDesignerItem(IGrabberPlugin grabberPlugin)
            : base()
        {
            this.GrabberPlugin = grabberPlugin;
        }

        /// <summary>
        /// Every source is refused if the plugin cannot receive. Otherwise another grabber item is
        /// always accepted, and a pipeline component item is accepted only if its plugin is
        /// sending. Any other source type, including null, is refused.
        /// </summary>
        internal override bool AcceptsConnectionsFrom(DesignerItem source)
        {
            if (GrabberPlugin.CanReceive == false) return false;

            var grabberDesignerItem = source as GrabberDesignerItem;
            if (grabberDesignerItem != null) 
            {
                return true;
            }
            var pluginDesignerItem = source as PipelineComponentPluginDesignerItem;
            return pluginDesignerItem!=null && pluginDesignerItem.PipelineComponentPlugin.IsSending;
        }
    }
}
