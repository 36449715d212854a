/*
 * Multiplexer shares a time window and rate; the generic form takes signals one by one via Mux and
 * returns the result as a list of entry lists.
 */
using System;


namespace Telviren.SDK.Interfaces.Signals
{
    public interface IMultiplexer
    {
        DateTime Begin { set; get; }
        DateTime End { set; get; }
        UInt32 Hz { set; get; }
    }

    public interface IMultiplexer<TINDEXFILEENTRY, TSIGNAL> : IMultiplexer
            where TINDEXFILEENTRY : IIndexFileEntry
            where TSIGNAL : IIndexSignal
    {
        void Mux(TSIGNAL signal);
        System.Collections.Generic.List<System.Collections.Generic.List<TINDEXFILEENTRY>> Signal();
    }
}
