/*
 * A minimal designer item built from a container factory; it accepts connections from any source
 * item and adds no layout or properties of its own.
 */
namespace Telviren.Recorder.PipelineBuilder.Components
{
    internal class DummyComponentDesignerItem : PipelineComponentDesignerItem
    {
        public DummyComponentDesignerItem(PropertyContainerDesignerItemFactory dummyComponentFactory)
            : base(dummyComponentFactory)
        {
        }

        internal override bool AcceptsConnectionsFrom(DesignerItem source)
        {
            return true;
        }
    }
}
