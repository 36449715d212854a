/*
 * Defines a configuration contract for building frames: a large set of read-write options, a few
 * lists exposed through getters only, and one height lookup. Only signatures appear here, so
 * defaults, validation and how the options combine are left to implementing classes.
 */
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

using System.Collections.Generic;
using System.IO;

public interface IFrameBuilderConfiguration
{
    bool BaseHeadingOnPositionOnly { get; set; }

    BuildingType BuildingType { get; set; }

    List<string> ForceRemux { get; set; }

    int FrameStartIdx { get; set; }

    int FrameStopIdx { get; set; }

    FrameTime FrameTime { get; set; }

    string HardwareClockNmea { get; set; }

    /// <summary>
    /// HardwareClocks has no setter, so callers change the list's contents rather than replace it;
    /// InvalidLatLon below works the same way.
    /// </summary>
    List<IHardwareClock> HardwareClocks { get; }

    HeightType HeightType { get; set; }

    List<double[]> InvalidLatLon { get; }

    bool InvertPitch { get; set; }

    bool InvertRoll { get; set; }

    /// <summary>
    /// Each string key maps to a pair made of a FrameType and a list of strings.
    /// </summary>
    Dictionary<string, IPair<FrameType, List<string>>> ManualBuildingTypes { get; set; }

    bool Matlab { get; set; }

    FileInfo MultiplexFile { get; set; }

    Dictionary<string, List<string>> NmeaFilter { get; set; }

    bool OneImagePerFrame { get; set; }

    FileInfo PoseSensor { get; set; }

    bool RemoveAllProtobufWithoutOriginalGps { get; set; }

    bool Repair { get; set; }

    RollPitchYawType RollPitchYawType { get; set; }

    FrameType SelectedFrameTypeForBaseSignal { get; set; }

    string SelectedNmeaForFrame { get; set; }

    string SelectedNmeaTalkerForBaseSignal { get; set; }

    string SelectedStreamForBaseSignal { get; set; }

    List<ISignalShift> SignalFrameShifts { get; set; }

    SmoothingAlgorithm Smoothing { get; set; }

    object Tag { get; set; }

    string TimestampFile { get; set; }

    bool UseGPSReadingReferenceStream { get; set; }

    bool Verbose { get; set; }

    bool WriteTimestamps { get; set; }

    List<string> ConfigurationContents { get; set; }

    /// <summary>
    /// The nullable result lets an implementation report that no height is available for a given
    /// reading.
    /// </summary>
    double? GetHeight(GPSReading reading);
}
