namespace Telviren.Recorder.Frontend.Tabs
{
    using Telviren.Recorder.Frontend.Interfaces;
    using Telviren.SDK.Interfaces.Messages.Coordinates;
    using Telviren.SDK.Interfaces.Messages.Events;

    /// <summary>
    /// Provides an internal implementation of an <see cref="ILocalizedEvent"/>
    /// </summary>
    internal class LocalizedEvent : ILocalizedEvent
    {
        /// <inheritdoc />
        public IEvent Event { get; set; }

        /// <inheritdoc />
        public IGeographicCoordinate Coordinate { get; set; }
    }
}
