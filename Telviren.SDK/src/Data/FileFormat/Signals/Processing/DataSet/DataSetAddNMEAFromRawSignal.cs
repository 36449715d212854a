namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Telviren.SDK.Data.FileFormat.Protobuf;
    using Telviren.SDK.GIS.GPS.Sentences;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;
    using Telviren.SDK.ProtocolBuffers.Coordinates;

    /// <summary>
    /// Add NMEA data to the dataset from a media signal
    /// </summary>
    public class DataSetAddNMEAFromRawSignal : IVisitorSignalProcessing
    {
        /// <summary>
        /// A refrence to the signal we are working with
        /// </summary>
        private ITelvirenRawSignal _signal;

        /// <summary>
        /// Processes the specified signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        public void Process(ITelvirenRawSignal signal)
        {
            // Any exception, including an enum parse failure, is swallowed and leaves the dataset
            // partly updated.
            try
            {
                this._signal = signal;

                if (_signal.FrameBuilderConfiguration.ConfigurationContents != null)
                {
                    // OK so find the line(s)
                    var lines = _signal.FrameBuilderConfiguration.ConfigurationContents
                                       .Where(x => x.Contains("nmea-from-mediasignal"))
                                       .ToList();

                    // Exactly one matching configuration line is required; more than one is
                    // reported and nothing is done.
                    if (lines.Count() == 1)
                    {
                        Process(lines[0]);
                    }
                    else if (lines.Count() > 1)
                    {
                        _signal.WriteLog("ERROR DataSetAddNMEAFromRawSignal multiple config files found! ABORT!");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Given a line takes it apart and converts indexed data to NMEA data
        /// in the datasets
        /// </summary>
        private void Process(string line)
        {
            // ok tear the line apart into the bare minimum required
            var items = Regex.Split(line, @"\s+");

            // nmea-from-mediasignal signalname time-source time-format
            if (items.Count() == 4)
            {
                string signalName = items[1];
                string deviceIdentifier = items[2];
                string timeFormat = items[3];

                // ok sop solve the signalname
                IIndexSignal signal = _signal.Media.Where(x => x.Name.Equals(signalName)).FirstOrDefault();

                if (signal != null)
                {
                    // sanity check
                    if (signal.Count() == _signal.Dataset.Frames.Count())
                    {
                        // Enum names are case-insensitive, and an unknown name throws and is
                        // caught in the public Process.
                        Time.TimeFormat tformat = (Time.TimeFormat)Enum.Parse(typeof(Time.TimeFormat), timeFormat, true);
                        Time.TimeSource tsource = (Time.TimeSource)Enum.Parse(typeof(Time.TimeSource), deviceIdentifier, true);

                        Process(signal, tformat, tsource);
                    }
                    else
                    {
                        _signal.WriteLog("ERROR  DataSetAddNMEAFromRawSignal count of frames and signal do not match!");
                    }
                }
                else
                {
                    _signal.WriteLog("ERROR DataSetAddNMEAFromRawSignal  signal does not exist!");
                }
            }
            else
            {
                _signal.WriteLog("ERROR DataSetAddNMEAFromRawSignal signal does not exist!");
            }
        }

        /// <summary>
        /// Processes the specified signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        /// <param name="tf">The tf.</param>
        /// <param name="ts">The ts.</param>
        private void Process(IIndexSignal signal, Time.TimeFormat tf, Time.TimeSource ts)
        {
            int count = 0;

            for (int i = 0; i < signal.Count(); i++)
            {
                var entry = signal.ElementAt(i);

                if (entry is ProtobufIndexEntry)
                {
                    var prot = (ProtobufIndexEntry)entry;
                    var matchingTimes = prot.Times.Where(x => x.Value.Format == tf && x.Value.Source == ts);

                    // we have a match so now the times match, put the time in the specific place
                    if (matchingTimes.Count() == 1)
                    {
                        var time = prot.Times.Where(x => x.Value.Format == tf && x.Value.Source == ts)
                                            .First();

                        string identifier = entry.Device + "_" + time.Value.Source + "_" + time.Value.Format;
                        // Uses the same index i as the media signal, which relies on the earlier
                        // check that the counts are equal.
                        _signal.Dataset.Frames[i].NMEA = HRS11.Create(time.Value.Stamp, identifier);

                        count++;
                    }
                }
            }

            // Non-protobuf entries and entries that did not match both lower the count, so the
            // error is reported but the frames already written are kept.
            if (count != signal.Count())
            {
                _signal.WriteLog("ERROR DataSetAddNMEAFromRawSignal signal did not always have the required source and or format!");
            }
        }
    }
}
