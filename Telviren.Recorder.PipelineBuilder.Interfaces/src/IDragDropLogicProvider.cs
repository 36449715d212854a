namespace Telviren.Recorder.PipelineBuilder.Interfaces
{
    /// <summary>
    /// The drop rules of one kind of pipeline component.
    /// </summary>
    public interface IDragDropLogicProvider : IDragDropSource
    {
    }
}
