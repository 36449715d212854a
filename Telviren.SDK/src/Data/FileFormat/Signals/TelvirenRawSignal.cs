using System;
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals
{
    /// <summary>
    /// <para>Contains all information needed about a specific signal loaded from disk.</para>
    /// <para>This is typically used for decoding and visualization in the application where it can be used for syncing the signals and caching.</para>
    /// </summary>
    public class TelvirenRawSignal : ITelvirenRawSignal, IAcceptSignalProcessing
    {
        /// <summary>
        /// Gets or sets the beginning of the specific signal in a time format.
        /// e.g. datetime
        /// dateable (if a later time than in the begin is not happening then it isn't part of the chrossection of signals)
        /// </summary>
        /// <value>
        /// The begin.
        /// </value>
        public DateTime Begin { get; set; }

        /// <summary>
        /// Gets or sets the end of the specific signal in a time format.
        /// e.g. datetime
        /// dateable (if a later time than in the begin is not happening then it isn't part of the chrossection of signals)
        /// </summary>
        /// <value>
        /// The begin.
        /// </value>
        public DateTime End { get; set; }

        /// <summary>
        /// <para>Contains the defined type of messages that the frames contain.</para>
        /// <para>It specifies if the current frames object contains a media, nmea message or hardware clock message.</para>
        /// <para>An object can contain multiple types of messages</para>
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public FrameType FramesBasedOn { get; set; }

        /// <summary>
        /// Gets or sets the signal collection.
        /// </summary>
        /// <value>
        /// The signal collection.
        /// </value>
        public IIndexSignalCollection SignalCollection { get; set; }

        /// <summary>
        /// <para>
        /// Contains all flat frames of a recording sorted by timestamps.
        /// </para>
        /// <para>All frames can contain SensorIndicies of non existing sensors. 
        /// Therefore a corrected dataset is provided by this class (see Dataset). See SignalResolver etc.
        /// </para>
        /// </summary>
        /// <value>
        /// The frames.
        /// </value>
        public List<ICompareableFrame> Frames { get; set; }

        /// <summary>
        /// Gets or sets the dataset. This contains frames with the corrected SensorIntegers.
        /// </summary>
        /// <value>
        /// The dataset.
        /// </value>
        public IFramesDataSet Dataset { get; set; }

        /// <summary>
        /// Gets or sets the signal resolver. This contains information which General and Type SensorElement Integer are bound.
        /// </summary>
        /// <value>
        /// The signal resolver.
        /// </value>
        public ISignalResolver SignalResolver { get; set; }

        /// <summary>
        /// Gets or sets the signal properties.
        /// </summary>
        /// <value>
        /// The signal properties.
        /// </value>
        public IDictionary<string, ISignalProperties> SignalProperties { get; set; }

        /// <summary>
        /// Gets or sets the hardware clocks. This contains all clocks. Useful for MediaRenderer to calculate the correct time and correct offset to the recording time.
        /// </summary>
        /// <value>
        /// The hardware clocks.
        /// </value>
        public IDictionary<string, IHardwareClock> HardwareClocks { get; set; }

        /// <summary>
        /// Gets or sets the media. Contains all indiciesies of media signals.
        /// </summary>
        /// <value>
        /// The media.
        /// </value>
        public IEnumerable<IIndexSignal> Media { get; set; }

        /// <summary>
        /// Gets or sets the  NMEA. Contains all indiciesies of NMEA signals.
        /// </summary>
        /// <value>
        /// The  NMEA.
        /// </value>
        public IEnumerable<IIndexSignal> NMEA { get; set; }

        /// <summary>
        /// Gets or sets the comparable frame provider. Specifies the Comparerable Frame
        /// </summary>
        /// <value>
        /// The comparable frame provider.
        /// </value>
        public IComparableFrameProvider ComparableFrameProvider { get; set; }

        /// <summary>
        /// Gets or sets the comparable frame identifier.
        /// </summary>
        /// <value>
        /// The comparable frame identifier.
        /// </value>
        public IComparableFrameIdentifier ComparableFrameIdentifier { get; set; }

        /// <summary>
        /// Specifies the strategy that the FrameBuilder uses to find the best matching frame for a given timestamp.
        /// </summary>
        /// <value>
        /// The strategy.
        /// </value>
        public IFrameBuilderConfiguration FrameBuilderConfiguration { get; set; }
        /// <summary>
        /// Gets or sets the GPS readings reference stream aka the last read gps signal before the resapired frame.
        /// </summary>
        /// <value>
        /// The GPS readings reference stream.
        /// </value>
        public GPSReadingReferenceStream GpsReadingreference { get; set; }

        /// <summary>
        /// <para>
        /// Contains the full recording information.
        /// </para>
        /// </summary>
        /// <value>
        /// The recording information.
        /// </value>
        public IRecordingInfo RecordingInfo { get; set; }

        /// <summary>
        /// <para>
        /// Contains the needed information to create new frames of the given type.
        /// </para>
        /// </summary>
        /// <value>
        /// The recording information.
        /// </value>
        public IFrameFactory FrameFactory { get; set; }

        /// <summary>
        /// <para>
        /// Logwriter if available, otherwise null
        /// </para>
        /// </summary>
        /// <value>
        /// LogWriter.
        /// </value>
        public StreamWriter LogWriter { get; set; }

        /// <summary>
        /// Gets or sets the system GPS.
        /// </summary>
        public String SystemGps { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelvirenRawSignal"/> class.
        /// </summary>
        public TelvirenRawSignal()
        {
            // Every new instance starts with a default FrameBuilderConfiguration; all other
            // properties start null until a caller sets them.
            FrameBuilderConfiguration = new FrameBuilderConfiguration();
        }

        /// <summary>
        /// Accepts the specified processor.
        /// </summary>
        /// <param name="processor">The processor.</param>
        public void Accept(IVisitorSignalProcessing processor)
        {
            // Visitor double dispatch: the processor receives this concrete type.
            processor.Process(this);
        }

        /// <summary>
        /// Write a line to the logWriter
        /// </summary>
        /// <param name="line">the line, that is written</param>
        public void WriteLog(String line)
        {
            // Logging is optional; if no LogWriter is set, lines are dropped silently.
            if (this.LogWriter != null)
            {
                this.LogWriter.WriteLine(line);
            }
        }
    }
}
