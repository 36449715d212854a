/*
 * One clock reading: raw and processed 64-bit times and the index entry it tags.
 */
using System;

namespace Telviren.SDK.Interfaces.Signals
{
    public interface IHardwareTime
    {
        UInt64 Time { get; }
        UInt64 ProcessedTime { get; }
        IIndexFileEntry Tag { get; }
    }
}
