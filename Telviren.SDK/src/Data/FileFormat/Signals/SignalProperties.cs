/*
 * Holds per-signal statistics and muxing settings. The constructor starts every counter at zero,
 * the type set empty, both times at DateTime.MinValue, muxing by grabber stamp, and ToBeMuxed
 * false.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals
{
	public class SignalProperties : ISignalProperties
	{
		public SignalProperties()
		{
			// Type is a set, so adding the same SignalType twice keeps a single entry.
			Type = new HashSet<SignalType>();
			Hz = 0.0;
			Count = 0;
			Begin = DateTime.MinValue;
			End = DateTime.MinValue;
			MuxingType = FrameType.GRABBERSTAMP;
			MuxedCount = 0;
			ComparableErr = 0;
		    BeforeSignal = 0;
            Repaired = 0;
            ToBeMuxed = false;
		}

        public double Hz { get; set; }
        public HashSet<SignalType> Type { get; set; }
        public int Count { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public FrameType MuxingType { get; set; }
        public int MuxedCount { get; set; }
        public bool ToBeMuxed { get; set; }
        public int ComparableErr { get; set; }
        public int BeforeSignal { get; set; }
        public int Repaired{ get; set; }
	}
}
