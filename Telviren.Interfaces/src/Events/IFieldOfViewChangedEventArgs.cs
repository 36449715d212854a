namespace Telviren.Interfaces.Events
{
    /// <summary>
    /// Args for a change of the field of view
    /// </summary>
    public interface IFieldOfViewChangedEventArgs : IEventsArgs
    {
        /// <summary>
        /// ZOOM
        /// </summary>
        double FOV { get; }
    }
}
