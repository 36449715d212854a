namespace Telviren.Interfaces.Events
{
    /// <summary>
    /// Args for a change of the frame
    /// </summary>
    public interface IFrameChangedEventArgs : IEventsArgs
    {
        /// <summary>
        /// Global Index of the frame
        /// </summary>
        int GlobalFrameIndex { get; }

        /// <summary>
        /// Local Index of the frame
        /// </summary>
        int LocalFrameIndex { get; }
    }
}
