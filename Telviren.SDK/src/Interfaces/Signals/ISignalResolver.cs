/*
 * Maps names to SignalType values one at a time or as a whole dictionary; disposable.
 */
using Telviren.SDK.Interfaces.Messages.Data;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Signals
{
    public interface ISignalResolver : IDisposable
    {
        SignalType Resolve(string name);

        IDictionary<string, SignalType> Resolved();
    }
}
