/*
 * Derives timing parameters for frame building from an index signal collection. CreateFrames first
 * selects the leading signals, those typed VIDEO or AUDIO. From them it sets a base rate and the
 * earliest and latest grabber stamps. It then selects the GPS-typed signals and sets the GPS rate.
 * The results are kept in private properties, so each call overwrites the previous values.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.ProtocolBuffers;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding
{
    internal class GenericFrameBuildingStrategy : FrameBuildingStrategy
    {
        const int BASEFREQ_MULTIPLIER = 2;

        private IEnumerable<IIndexSignal> _leadingSignals;
        private List<List<ProtobufIndexEntry>> _entries = new List<List<ProtobufIndexEntry>>();
        private uint BaseHz { get; set; }
        private uint GpsHz { get; set; }
        private TimeFormat Format { get; set; }
        private DateTime Begin { get; set; }
        private DateTime End { get; set; }
        private IEnumerable<IIndexSignal> _gpsSignals;

        public GenericFrameBuildingStrategy()
        {
        }

        internal override List<List<ProtobufIndexEntry>> CreateFrames(IIndexSignalCollection<ProtobufIndexEntry> signals)
        {
            _leadingSignals = signals.Where(x => x.SignalType.Contains(SignalType.VIDEO) || x.SignalType.Contains(SignalType.AUDIO));

            // Both steps read _leadingSignals, so it must be assigned first; it is a deferred
            // query that runs again over signals on each pass.
            DetermineBaseFrequency();
            DetermineBeginEnd();

            _gpsSignals = signals.Where(x => x.SignalType.Contains(SignalType.GPS));
            DetermineGpsFrequency();

            return null;
        }

        private void DetermineBaseFrequency()
        {
            var list = new List<uint>();
            foreach (ProtobufIndexSignal signal in _leadingSignals.Cast<ProtobufIndexSignal>())
            {
                list.Add((uint)System.Math.Ceiling(signal.Hz));
            }

            // At least one leading signal is needed, because Max throws on an empty list. For
            // example, 29.97 Hz and 15 Hz round up to 30 and 15, so BaseHz is 30 × 2 = 60.
            BaseHz = list.Max() * BASEFREQ_MULTIPLIER;
        }

        private void DetermineBeginEnd()
        {
            var beginlist = new List<DateTime>();
            foreach (ProtobufIndexSignal signal in _leadingSignals.Cast<ProtobufIndexSignal>())
            {
                // Only the first and last entry of each signal are compared, and First throws if a
                // signal has no entries.
                beginlist.Add(signal.Entries.First().GrabberStamp);
                beginlist.Add(signal.Entries.Last().GrabberStamp);
            }

            Begin = beginlist.Min();
            End = beginlist.Max();
        }

        private void DetermineGpsFrequency()
        {
            var gpsfreqs = _gpsSignals.ToList(); // multiple different gps signals possible
            int count = _gpsSignals.Count();
            if (count == 0)
            {
                GpsHz = 0;
                return;
            }
            // Rounding is applied to the maximum, so rates of 5 Hz and 10.2 Hz give 11.
            GpsHz = (uint)System.Math.Ceiling(gpsfreqs.Select(x => ((ProtobufIndexSignal)x).Hz).Max());
        }
    }
}
