using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.PipelineBuilder.Interfaces
{
    /// <summary>
    /// The Pipeline Builder's controller as its editors see it: the client of the connected recorder.
    /// </summary>
    public interface IController
    {
        IRecorderClient RecorderClient { get; }
    }
}
