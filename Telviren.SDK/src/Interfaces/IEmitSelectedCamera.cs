namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Called with the id (the stream index) of the camera that was selected.
    /// </summary>
    public delegate void CameraSelectionChangedEventHandler<T>(T streamindex);

    /// <summary>
    /// Tells when another camera is selected.
    /// </summary>
    public interface IEmitSelectedCamera<T>
    {
        event CameraSelectionChangedEventHandler<T> CameraSelectionChangedEvent;
    }
}
