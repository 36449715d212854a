/*
 * Builds a pipeline component's canvas item and toolbox Grid; MainWindow tags each toolbox Grid
 * with its factory.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telviren.Recorder.PipelineBuilder.Components
{
    public interface IPipelineComponentDesignerItemFactory
    {
        PipelineComponentDesignerItem CreateDesignerItem();
        Grid CreateToolboxItem(ResourceDictionary resourceDictionary);
        string DisplayName { get; }
    }
}
