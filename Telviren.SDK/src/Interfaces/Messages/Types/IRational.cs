/*
 * Unsigned 32-bit fraction, value Numerator/Denominator, used for IData.TimeBase; disposable.
 */
using System;

namespace Telviren.SDK.Interfaces.Messages.Types
{
    public interface IRational : IDisposable
    {
        UInt32 Numerator { get; }
        UInt32 Denominator { get; }
    }
}
