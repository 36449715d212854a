/*
 * Builds hardware clock time series from protobuf-indexed signals and stores them in a
 * HardwareClockContext kept in the configuration Tag, where HardwareClockReconstruct later picks
 * it up. Process extracts one Clock per usable signal: the NMEA-named signal gets timestamps from
 * frame identifiers, and every other signal gets device and grabber stamps. It then computes
 * per-entry deltas, accumulates them into a continuous count, and marks one leading clock. The
 * deltas must be built before the continuous pass, because that pass sums them. Parse sets the
 * static NMEA signal name, which all instances share.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{

    public class HardwareClockSignal : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        private HardwareClockContext _ctx;

        /// <summary>
        /// Shared by every instance and set only through Parse; it picks the signal handled by
        /// ExtractNmeaClock and the clock that FindLeadingSignal prefers.
        /// </summary>
        public static string NMEA_HARDWARE_CLOCK = "";

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            if (signal.HardwareClocks == null)
            {
                signal.HardwareClocks = new Dictionary<string, IHardwareClock>();
            }

            if (signal.FrameBuilderConfiguration.Tag == null)
            {
                signal.FrameBuilderConfiguration.Tag = new HardwareClockContext();
            }

            // If the Tag already holds an object of another type, this cast throws.
            _ctx = (HardwareClockContext)signal.FrameBuilderConfiguration.Tag;
            _ctx.HardwareDir = new DirectoryInfo(signal.RecordingInfo.Path + "\\hardwareclocks");
            if (!_ctx.HardwareDir.Exists)
            {
                _ctx.HardwareDir.Create();
            }

            signal.LogWriter.WriteLine("[HardwareClockSignal]");
            // Order matters: BuildContinuous reads the delta values that BuildDeltas sets, and
            // clocks reach the context only after both have run.
            if (signal.SignalCollection is IIndexSignalCollection<ProtobufIndexEntry>)
            {
                var clocks = ProcessProtobuff(signal);
                BuildDeltas(clocks);
                BuildContinuous(clocks);

                FindLeadingSignal(clocks);

                foreach (var clock in clocks)
                {
                    _ctx.HardwareClocks.Add(clock.Name, clock);
                }
            }
        }

        /// <summary>
        /// Leads with the clock named by NMEA_HARDWARE_CLOCK; if none matches, the first clock
        /// leads. An empty list leaves nothing marked.
        /// </summary>
        private void FindLeadingSignal(List<Clock> clocks)
        {
            foreach (var item in clocks)
            {
                item.Leading = item.Name == NMEA_HARDWARE_CLOCK;
            }
            if (clocks.Select(x => x).Where(x => x.Leading).Count() == 0 && clocks.Any())
            {
                clocks.First().Leading = true;
            }
        }

        /// <summary>
        /// Running sum of deltas starting at 0 on the first entry: deltas 10 and 12 on the next two
        /// entries give counts 0, 10, 22. Clocks with fewer than two entries are skipped.
        /// </summary>
        private void BuildContinuous(List<Clock> clocks)
        {
            foreach (var regularClock in clocks)
            {
                if (regularClock.Times.Count < 2)
                {
                    continue;
                }
                var prev = (Times)regularClock.Times[0];
                prev.cnt = 0;
                for (var ix = 1; ix != regularClock.Times.Count(); ix++)
                {
                    var current = (Times)regularClock.Times[ix];
                    current.cnt = prev.cnt + current.delta;
                    prev = current;
                }
            }
        }

        /// <summary>
        /// Sets delta on every entry except the first; BuildContinuous never reads the first
        /// entry's delta.
        /// </summary>
        private void BuildDeltas(List<Clock> clocks)
        {
            foreach (var cyclic in clocks.Where(x => x.isCyclic))
            {
                if (cyclic.Times.Count < 2)
                {
                    continue;
                }
                var prev = (Times)cyclic.Times[0];
                for (var ix = 1; ix != cyclic.Times.Count; ix++)
                {
                    var current = (Times)cyclic.Times[ix];

                    ulong diffCounters = current.gb - prev.gb;
                    ulong diffTime = current.hw - prev.hw;

                    // The grabber gap exceeds one cycle, so whole cycles are added from it. For
                    // example, a cycle of 1000, a grabber gap of 2500 and a hw difference of 400
                    // give 2000 + 400 = 2400. When the hw value wrapped, the step is taken from the
                    // reversed difference, so the remainder stays within one cycle.
                    if (diffCounters > cyclic.CycleMicro)
                    {
                        var div = diffCounters / cyclic.CycleMicro;
                        ulong step = current.hw >= prev.hw
                            ? diffTime % cyclic.CycleMicro
                            : (cyclic.CycleMicro - (prev.hw - current.hw) % cyclic.CycleMicro) % cyclic.CycleMicro;
                        current.delta = (div) * cyclic.CycleMicro + step;
                    }
                    else if (current.hw < prev.hw)
                    {
                        // The hw value wrapped within one cycle: with a cycle of 1000, a previous
                        // 900 and a current 100, the delta is 1000 - 900 + 100 = 200.
                        current.delta = cyclic.CycleMicro - prev.hw + current.hw;
                    }
                    else
                    {
                        current.delta = diffTime;
                    }

                    prev = current;
                }
            }

            // Non-cyclic clocks take the plain difference between consecutive hw stamps.
            foreach (var regularClock in clocks.Where(x => !x.isCyclic))
            {
                if (regularClock.Times.Count < 2)
                {
                    continue;
                }
                var prev = (Times)regularClock.Times[0];
                for (var ix = 1; ix != regularClock.Times.Count; ix++)
                {
                    var current = (Times)regularClock.Times[ix];
                    var diff = current.hw - prev.hw;

                    current.delta = diff;
                    prev = current;
                }
            }
        }

        /// <summary>
        /// Turns one signal into at most one Clock, pairing the first device-sourced and the first
        /// grabber-sourced time of each entry. Entries lacking either are dropped, and an entry
        /// that throws is written to the console and skipped.
        /// </summary>
        private List<Clock> ProcessRegular(IIndexSignal protoSignal)
        {
            List<IHardwareTime> list = new List<IHardwareTime>();
            List<Clock> clocks = new List<Clock>();
            HashSet<ulong> cycles = new HashSet<ulong>();


            var count = 0;
            foreach (var item in protoSignal)
            {
                var x = (ProtobufIndexEntry)item;
                var hw = x.Times.Where(t=>
                    t.Value.Source == Time.TimeSource.Device
                    ).FirstOrDefault();
                var y = x.Times.Where(t =>
                    t.Value.Source == Time.TimeSource.Grabber
                    ).FirstOrDefault();

                // FirstOrDefault yields a default pair with a null Key when no time has that
                // source.
                if (hw.Key != null
                    && y.Key != null
                    )
                {
                    try
                    {
                        
                        list.Add(new Times(hw.Value.Stamp, y.Value.Stamp, item));
                        // Counts entries that carry a cycle length and collects the distinct
                        // lengths, which decide below whether the clock is cyclic.
                        if (hw.Value.Format == Time.TimeFormat.Cycle
                            && hw.Value.CycleLengthSpecified)
                        {
                            count++;
                            cycles.Add(hw.Value.CycleLength);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
            }

            // Rejected when two or more distinct cycle lengths occur. With 5 kept entries of which
            // 3 have cycle length 1000, count is 3, so the clock is accepted but is not cyclic.
            if (list.Any() && cycles.Count <= 1)
            {
                var clockHw = new Clock(protoSignal.Name, list);
                clockHw.isCyclic = count == clockHw.Times.Count;
                // When cyclic, count equals the entry count and is positive, so cycles holds
                // exactly one length.
                if (clockHw.isCyclic)
                { 
                clockHw.CycleMicro = cycles.First();
                }

                clocks.Add(clockHw);

                 _signal.SignalProperties[protoSignal.Name].MuxingType = FrameType.HARDWARE_CLOCK;
                _signal.LogWriter.WriteLine("{0} does contain valid hardwareclock", protoSignal.Name);
            }
            else
            {
                _signal.LogWriter.WriteLine("{0} does not contain valid hardwareclock", protoSignal.Name);
            }
            return clocks;

        }

        private List<Clock> ProcessProtobuff(ITelvirenRawSignal signal)
        {
            IIndexSignalCollection<ProtobufIndexEntry> signalCollection =
                (IIndexSignalCollection<ProtobufIndexEntry>)signal.SignalCollection;

            List<Clock> clocks = new List<Clock>();
            foreach (var item in signalCollection)
            {

                // Only the signal whose name matches the configured NMEA name uses frame
                // identifiers; all others go through ProcessRegular.
                if (item.Name == NMEA_HARDWARE_CLOCK)
                {
                    clocks.AddRange(ExtractNmeaClock(item));
                        continue;
                }
                else
                {
                    clocks.AddRange(ProcessRegular(item));
                }

            }
            return clocks;
        }

        /// <summary>
        /// Always returns exactly one Clock, even when no entry yields an identifier. It does not
        /// set isCyclic, mark the signal's MuxingType or write to the log.
        /// </summary>
        private IEnumerable<Clock> ExtractNmeaClock(IIndexSignal protoSignal)
        {
            IComparableFrameIdentifier nidFrameIdentifier = new SystemNmeaView(true);

            List<IHardwareTime> list = new List<IHardwareTime>();
            var total = protoSignal.Count();
            var count=0;

            // A configured talker replaces the default identifier with one restricted to that
            // talker.
            if (_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal != null)
            {
                nidFrameIdentifier = new SystemNmeaViewByTalkerId(
                  _signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal
                );
            }

            foreach (var item in protoSignal)
            {
                count++;
                var x = (ProtobufIndexEntry)item;
              
                var id =  nidFrameIdentifier.Identifier(item);


                if (id != null)
                {

                var y = x.Times.Where(t =>
                    t.Value.Source == Time.TimeSource.Grabber
                    ).FirstOrDefault();

                // Scales the identifier by one million and rounds it to an integer: 12.5 becomes
                // 12500000.
                UInt64 upcast = Convert.ToUInt64((((double)id) * 1000000));
                list.Add(new Times(upcast, y.Value.Stamp, item));
                }
            }
            return new List<Clock>() { new Clock(protoSignal.Name, list) };
        }

        /// <summary>
        /// Handles "hardware-clock-nmea &lt;name&gt;" configuration lines. Other keywords and lines
        /// with fewer than two items change nothing.
        /// </summary>
        internal static void Parse(FrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            if (items.Length >= 2)
            {
                switch (items[0])
                {
                    case "hardware-clock-nmea":
                        {
                            frameBuilderConfiguration.HardwareClockNmea = items[1];
                            NMEA_HARDWARE_CLOCK = items[1];
                            break;
                        }
                }
            }
        }
    }
}
