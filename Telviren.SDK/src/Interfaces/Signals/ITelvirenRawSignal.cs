using System;
using System.IO;
using System.Collections.Generic;
using Telviren.SDK.Decoding;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces.Decoding;
using Telviren.SDK.Interfaces.Messages.Data;


namespace Telviren.SDK.Interfaces.Signals
{
    /// <summary>
    /// Represents a complete TELVIREN capture site.
    /// The signal contains all data which is needed to create later on one frame.
    /// It containts in particular
    /// 
    /// - All Meta information like signal to filename resolver
    /// - Information about frame structure
    /// - Information about frame to gps/time mapping
    /// - All capture properties like hz rate of each sensor, frame and sensor timing info,
    ///   frame construction policy
    /// - All returned frames and frame sets 
    /// 
    /// To keep things simple signal resolving and frame building happens beginning with ctor.
    /// Vistor pattern is used to distribute the work, because arbitrary process is allowed on
    /// a signal: e. g. synchronize additionaly maps to the capture site as an example.
    /// 
    /// To efficient read in datasets (compressed and locked), framing is not done on instance but
    /// by request to control memory consumption and blocking of other operations.
    /// 
    /// - Hand back a complete frame set for at given index
    /// - Read in a frame set for a given index and returns it.
    /// - Read in the next frame set an returns it
    /// 
    /// </summary>
    public interface ITelvirenRawSignal : IAcceptSignalProcessing
    {
        /// <summary>
        /// First point in time of the capture.
        /// </summary>
        DateTime Begin { get; set; }
        /// <summary>
        /// Last point in time of the capture.
        /// </summary>
        DateTime End { get; set; }
        /// <summary>
        /// Details of the recording.
        /// </summary>
        IRecordingInfo RecordingInfo { get; set; }
        /// <summary>
        /// Builds frames on request.
        /// </summary>
        IFrameFactory FrameFactory { get; set; }
        /// <summary>
        /// Data set that frames are read from.
        /// </summary>
        IFramesDataSet Dataset { get; set; }
        /// <summary>
        /// Name of the system GPS signal.
        /// </summary>
        string SystemGps { get; set; }
        /// <summary>
        /// All index signals of the capture.
        /// </summary>
        IIndexSignalCollection SignalCollection { get; set; }
        /// <summary>
        /// Media signals in the capture.
        /// </summary>
        IEnumerable<IIndexSignal> Media { get; set; }
        /// <summary>
        /// NMEA signals in the capture.
        /// </summary>
        IEnumerable<IIndexSignal> NMEA { get; set; }
        /// <summary>
        /// Capture properties of each signal, keyed by signal name.
        /// </summary>
        IDictionary<string, ISignalProperties> SignalProperties { get; set; }
        /// <summary>
        /// Hardware clocks, keyed by device.
        /// </summary>
        IDictionary<string, IHardwareClock> HardwareClocks { get; set; }
        /// <summary>
        /// Frames grouped so far, each a set of entries close in time.
        /// </summary>
        List<ICompareableFrame> Frames { get; set; }
        /// <summary>
        /// Creates new grouped frames.
        /// </summary>
        IComparableFrameProvider ComparableFrameProvider { get; set; }
        /// <summary>
        /// Gives the key used to group entries.
        /// </summary>
        IComparableFrameIdentifier ComparableFrameIdentifier { get; set; }
        /// <summary>
        /// Maps signal names to signal types.
        /// </summary>
        ISignalResolver SignalResolver { get; set; }
        /// <summary>
        /// Settings for frame building.
        /// </summary>
        IFrameBuilderConfiguration FrameBuilderConfiguration { get; set; }
        /// <summary>
        /// Target of WriteLog; it may be left unset.
        /// </summary>
        StreamWriter LogWriter { get; set; }
        /// <summary>
        /// GPS reference readings.
        /// </summary>
        GPSReadingReferenceStream GpsReadingreference { get; set; }

        /// <summary>
        /// Runs a processing step on this signal.
        /// </summary>
        void Accept(IVisitorSignalProcessing processor);
        /// <summary>
        /// Writes one line to the log.
        /// </summary>
        void WriteLog(string line);
    }
}
