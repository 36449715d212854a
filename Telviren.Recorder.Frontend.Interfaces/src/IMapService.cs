/*
 * Map service giving the current position, limited by a maximum age, and a read-only observable
 * list of located events.
 */
using System;
using System.Collections.ObjectModel;
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.Recorder.Frontend.Interfaces
{
    public interface IMapService : IService
    {
        IGeographicCoordinate GetCurrentPosition(TimeSpan maxAge);

        ReadOnlyObservableCollection<ILocalizedEvent> Events { get; }
    }
}
