/*
 * Service that pushes GPS readings to handlers through the GpsReading event.
 */
using System;

namespace Telviren.Recorder.Frontend.Interfaces
{
    public interface IGPSService : IService
    {
        event EventHandler<GpsReadingEventArgs> GpsReading;
    }
}
