/*
 * Plain property-bag implementations of a hardware clock and of one of its time readings.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Entities
{
    public class HWClock : IHardwareClock
    {
        public HWClock()
        {
            // Time starts as an empty list, and its setter can swap in another list.
            Time = new List<IHardwareTime>();
        }

        public string Device {
            get;
            set;
        }

        public List<IHardwareTime> Time {
            get;
            set;
        }

        public bool Leading { get; set; }
    }

    /// <summary>
    /// Keeps the raw Time beside ProcessedTime and a Tag linking to an index entry; nothing here
    /// derives one value from the other.
    /// </summary>
    public class HWTime : IHardwareTime
    {
        public ulong Time {
            get;
            set;
        }
        public ulong ProcessedTime {
            get;
            set;
        }
        public IIndexFileEntry Tag {
            get;
            set;
        }
    }
}
