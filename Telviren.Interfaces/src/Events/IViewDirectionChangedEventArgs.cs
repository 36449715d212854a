namespace Telviren.Interfaces.Events
{
    /// <summary>
    /// Args class for changes of the view direction
    /// </summary>
    public interface IViewDirectionChangedEventArgs : IEventsArgs
    {
        /// <summary>
        /// Pitch
        /// </summary>
        double Pitch { get; }

        /// <summary>
        /// Yaw
        /// </summary>
        double Yaw { get; }

        /// <summary>
        /// Roll
        /// </summary>
        double Roll { get; }
    }
}
