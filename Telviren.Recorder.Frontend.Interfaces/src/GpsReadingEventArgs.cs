/*
 * Event data for IGPSService.GpsReading, holding one settable GPS reading.
 */
using System;
using Telviren.SDK.GIS.GPS;

namespace Telviren.Recorder.Frontend.Interfaces
{
    public class GpsReadingEventArgs : System.EventArgs
    {
        public GPSReading GPSReading { get; set; }
    }
}
