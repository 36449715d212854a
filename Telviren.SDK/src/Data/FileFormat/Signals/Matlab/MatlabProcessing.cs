/*
 * Exports a raw signal into a matlab folder under the recording path when the frame builder
 * configuration asks for it. The export holds a GPS table from GpsFramesWriter, one tab-separated
 * .dat file for each frame of the signal collection, and an overview.m script copied from an
 * embedded resource. The per-frame output depends on shared state: Open creates the writer held in
 * _steamer, the index-signal Process overload writes every row through it, and Close releases it.
 * These three calls must therefore run in that order for each frame.
 */
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System.IO;
using System.Reflection;

namespace Telviren.SDK.Data.FileFormat.Signals.Matlab
{
    public class MatlabProcessing : IVisitorSignalProcessing
    {

        #region Variables

        /// <summary>
        /// Built with the singular flag set. An entry whose Geographic map does not hold exactly
        /// one item yields no time and is written with 0.
        /// </summary>
        private SystemNmeaView _coordinateView = new SystemNmeaView(true);
        private GrabberStampView _grabberStampView = new GrabberStampView();
        private StreamWriter _steamer;

        #endregion

        #region Public Members

        public void Process(ITelvirenRawSignal signal)
        {
            if (signal.FrameBuilderConfiguration.Matlab)
            {
                // CreateDirectory also succeeds when the folder already exists, so a repeated
                // export overwrites its files in place.
                var di = Directory.CreateDirectory(Path.Combine(signal.RecordingInfo.Path, "matlab"));
                GpsFramesWriter.Write(signal, di);
                foreach (var frame in signal.SignalCollection)
                {
                    Open(frame.Name, signal, di);
                    Process(frame);
                    Close();
                }
                WriteScript(di);
            }
        }
        
        public void Process(IIndexSignal signal)
        {
            foreach (var entry in signal)
            {
                var grabberStamp = (System.DateTime)this._grabberStampView.Identifier(entry);
                // The NMEA view casts each entry to ProtobufIndexEntry, so other entry types
                // throw. A null result, for example when there is no system coordinate with NMEA,
                // is written as 0.
                var systemClock = this._coordinateView.Identifier(entry) == null ? 0 : (double)this._coordinateView.Identifier(entry);
                // Each row holds the time of day in milliseconds, a tab, then the NMEA time. A
                // stamp at 00:00:01.5 writes 1500 in the first column.
                this._steamer.Write(grabberStamp.TimeOfDay.TotalMilliseconds);
                this._steamer.Write("\t");
                this._steamer.Write(systemClock);
                this._steamer.WriteLine("");
            }
        }

        public void Open(string name, ITelvirenRawSignal signal, DirectoryInfo di)
        {
            var fileFullName = Path.Combine(di.FullName, name + ".dat");
            // Replaces any earlier writer without closing it, so Close must run before the next
            // Open.
            this._steamer = new StreamWriter(fileFullName);
            this._steamer.WriteLine("#");
            this._steamer.WriteLine("# Column 1");
            this._steamer.WriteLine("# A single tick represents one hundred nanoseconds or one ten-millionth of a second. There are 10,000 ticks in a millisecond.");
            this._steamer.WriteLine("# The value of this property represents the number of 100-nanosecond intervals that have elapsed since 12:00:00 midnight, January 1, 0001, which represents DateTime.MinValue. It does not include the number of ticks that are attributable to leap seconds.");
        }

        public void Close()
        {
            this._steamer.Close();
        }

        public void WriteScript(DirectoryInfo di)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "Telviren.SDK.Data.FileFormat.Signals.Matlab.overview.m";

            // The resource name must match the embedded overview.m exactly. Otherwise
            // GetManifestResourceStream returns null and the StreamReader constructor throws.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                var content = reader.ReadToEnd();
                using (StreamWriter writer = new StreamWriter(Path.Combine(di.FullName, "overview.m")))
                {
                    writer.WriteLine(content);
                }

            }
        }


        #endregion
    }
}
