/*
 * Exposes a settable dynamic object holding an item's configurable properties.
 */
using Telviren.Recorder.PipelineBuilder.Data;

namespace Telviren.Recorder.PipelineBuilder
{
    public interface IConfigurable
    {
        IDynamicObject PropertiesObject { get; set; }
    }
}
