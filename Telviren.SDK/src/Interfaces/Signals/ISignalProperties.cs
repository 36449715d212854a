/*
 * Per-signal capture statistics and muxing settings: rate, signal types, counts, time window,
 * frame type and repair count, all settable.
 */
using Telviren.SDK.Interfaces.Messages.Data;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Signals
{
    public interface ISignalProperties
    {
        double Hz { set; get; }
        /// <summary>
        /// A set, so a signal can carry several SignalType values without duplicates.
        /// </summary>
        HashSet<SignalType> Type { set;  get; }
        int Count { set; get; }
        DateTime Begin { get; set; }
        DateTime End { get; set; }
        FrameType MuxingType { set; get; }
        int MuxedCount { set; get; }
        int ComparableErr { set; get; }
        int BeforeSignal { set; get; }
        bool ToBeMuxed { set; get; }
        int Repaired { set; get; }
    }
}
