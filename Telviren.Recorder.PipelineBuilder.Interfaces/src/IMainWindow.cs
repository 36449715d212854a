namespace Telviren.Recorder.PipelineBuilder.Interfaces
{
    /// <summary>
    /// The window that hosts the property grid and hands its controller to the editors.
    /// </summary>
    public interface IMainWindow
    {
        IController Controller { get; }
    }
}
