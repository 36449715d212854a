/*
 * Builds the base frame list from the position timestamps of an NMEA stream, or hands the NMEA
 * streams over to grabber-stamp muxing when that fails. Process chooses the source device in turn:
 * the configured stream when it is an NMEA device, otherwise the first suitable stream in
 * signal.NMEA, otherwise the first device in _devices that yields frames. Each attempt goes
 * through the private Process overload, which records the device in SystemGps and calls
 * GenerateSignal to fill Frames with strictly ascending comparables. If frames already existed or
 * none could be built, SwitchToGrabber relabels the NMEA properties as GRABBERSTAMP. _signal and
 * _devices carry state from Process to the helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Data.FileFormat.Protobuf;
using System.IO;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class NmeaSignalGenerator : IVisitorSignalProcessing
    {
        private List<string> _devices;
        private ITelvirenRawSignal _signal;

        public NmeaSignalGenerator()
        {

        }

        #region Debugging ..
        public void Close()
        {
            _steamer.Close();
        }

        public bool HasSystemCoordinatesOnly(string device)
        {            
            // Returns true as soon as any entry of the named stream gives a comparable under
            // SystemNmeaView(true), the same view Process installs. The device must exist in
            // SignalCollection, because foreach over a null from FirstOrDefault throws
            // NullReferenceException.
            var systemView = new SystemNmeaView(true);
            var indexes = _signal.SignalCollection.Where(x => x.Name.Equals(device)).FirstOrDefault();            
            foreach (var index in indexes)
            {
                var cmp = systemView.Identifier(index);
                if (cmp != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes each accepted comparable to a file named after SystemGps with the ".nmea.signal"
        /// suffix, in a "base-signals" folder under the recording path. GenerateSignal opens and
        /// closes this file only when Verbose is set.
        /// </summary>
        public void Open(string name, ITelvirenRawSignal signal)
        {
            // Make directory
            var directory = Directory.CreateDirectory(Path.Combine(signal.RecordingInfo.Path, "base-signals"));
            // Filename
            var fileName = Path.Combine(directory.FullName, name + ".nmea.signal");
            // Open Streamer
            _steamer = new StreamWriter(fileName);

            _steamer.WriteLine("Comparer");
        }
        private StreamWriter _steamer;
        #endregion
        
        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            var sets = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA);
            if (sets.Any())
            {
                // Frames already present mean another step built a base signal, so instead of
                // overwriting it, the NMEA streams are switched to grabber stamps.
                if ((signal.Frames == null || signal.Frames.Count == 0))
                {
                    signal.WriteLog("[NmeaSignalGenerator]");
                    signal.WriteLog("found: " + sets.Count() + " nmea signals.");

                    signal.ComparableFrameIdentifier = new SystemNmeaView(true);
                    signal.ComparableFrameProvider = new Data.FileFormat.Protobuf.FrameBuilding.ComparableProtobufFrameProvider<ProtobufIndexEntry, IIndexSignal<ProtobufIndexEntry>>();

                    _devices = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA).Select(x => x.Key).ToList();
                    // An explicit choice is honoured only when the configured base type is NMEA
                    // and the stream is one of the NMEA devices. Its result is not checked here;
                    // an empty result is caught by the final check below.
                    if (_signal.FrameBuilderConfiguration.SelectedFrameTypeForBaseSignal.Equals(FrameType.NMEA) && _devices.Contains(_signal.FrameBuilderConfiguration.SelectedStreamForBaseSignal))
                    {
                        Process(_signal.FrameBuilderConfiguration.SelectedStreamForBaseSignal, signal);
                    }
                    else if (signal.NMEA.Any())
                    {
                        // Scanning for trig recordings prior to all recordings.
                        foreach (var stream in signal.NMEA)
                        {
                            if (_devices.Contains(stream.Name))
                            {
                                // Only streams with at least one comparable under the view are
                                // tried, and the first one that produces frames ends the scan.
                                if (HasSystemCoordinatesOnly(stream.Name))
                                {
                                    if (Process(stream.Name, signal))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var device in _devices)
                        {
                            // Every device comes from _devices, so this test always passes; the
                            // loop stops at the first device that produces frames.
                            if (_devices.Contains(device))
                            {
                                if (Process(device, signal))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    signal.WriteLog("[ERROR] there exists already a base signal (triggered?), without the nmea having obtained the trigger.");
                    SwitchToGrabber(signal);
                }
            }

            // This check is also reached when no property is NMEA. SwitchToGrabber then changes
            // nothing, but the error lines are still logged.
            if (signal.Frames == null || signal.Frames.Count == 0)
            {
                signal.WriteLog("[ERROR] No basesignal could be generated from the NMEA signal(s)");
                SwitchToGrabber(signal);
            }
        }

        private void GenerateSignal(ITelvirenRawSignal signal, bool systemCoordinateOnly)
        {
            if (signal.FrameBuilderConfiguration.Verbose)
            {
                Open(signal.SystemGps, signal);
            }

            signal.Frames = new List<ICompareableFrame>();
            // When a talker is configured, the talker-id view replaces the coordinate view, and it
            // stays on the signal as its ComparableFrameIdentifier.
            IComparableFrameIdentifier identifier = signal.ComparableFrameIdentifier = new SystemNmeaView(systemCoordinateOnly);
            
            if (_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal != null)
            {
                identifier = signal.ComparableFrameIdentifier = new SystemNmeaViewByTalkerId(_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal);
            }

            // These are the entries of the SystemGps stream. As in HasSystemCoordinatesOnly, a
            // missing stream makes the foreach throw.
            foreach (var stream in signal.SignalCollection.Where(x => x.Name.Equals(signal.SystemGps)).FirstOrDefault())
            {
                var cmp = identifier.Identifier(stream);
                if (cmp != null)
                {
                    int? cmp_res = 1;
                    if (signal.Frames.Any())
                    {
                        cmp_res = cmp.CompareTo(signal.Frames.Last().Comparer);
                    }
                    // Only a comparable strictly above the last frame is added, so the list stays
                    // strictly ascending, as the binary search in Multiplexer requires. For
                    // example, comparables t1, t1, t0, t2 yield the frames t1 and t2.
                    if (cmp_res == 1)
                    {
                        signal.Frames.Add(signal.ComparableFrameProvider.NewComparableFrame(cmp));
                        if (signal.FrameBuilderConfiguration.Verbose)
                        {
                            Write(cmp);
                        }
                    }
                }
            }
            if (signal.FrameBuilderConfiguration.Verbose)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns whether Frames is non-empty afterwards. It always passes systemCoordinateOnly as
        /// true, though a configured talker id replaces that view.
        /// </summary>
        private bool Process(string name, ITelvirenRawSignal signal)
        {
            if (_devices.Contains(name))
            {
                signal.SystemGps = name;
                signal.WriteLog("Using " + name + " for system coordinates");
                GenerateSignal(signal,true);
                if (signal.Frames == null || signal.Frames.Count()==0)
                {
                    signal.WriteLog("[ERROR] No signals where found with soly system-coordinates, this is usually a problem!");
                }
            }
            return signal.Frames != null && signal.Frames.Count() > 0;
        }

        /// <summary>
        /// After the relabelling, NmeaSignalMuxing, which selects only NMEA-typed properties, no
        /// longer picks these streams up.
        /// </summary>
        private void SwitchToGrabber(ITelvirenRawSignal signal)
        {
            signal.WriteLog("[ERROR] setting nmea coordinate system to that of grabberstamp.");

            foreach (var prop in signal.SignalProperties)
            {
                if (prop.Value.MuxingType == FrameType.NMEA)
                {
                    prop.Value.MuxingType = FrameType.GRABBERSTAMP;
                    signal.WriteLog("Swithing coordinate system :" + prop.Key + " to " + prop.Value.MuxingType);
                }
            }
        }

        private void Write(IComparable cmp)
        {
            _steamer.WriteLine("{0}", cmp);
        }
    }
}
