/*
 * Buckets index entries from one or more signals into fixed time slots from Begin to End, at Hz
 * slots per second. The slot grid is built on the first Mux call, so Begin, End and Hz must be set
 * before then, and later changes have no effect. Signal returns the shared bucket list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.signals
{
    public class Multiplexer<TINDEXFILEENTRY,TSIGNAL>  : IMultiplexer<TINDEXFILEENTRY,TSIGNAL>
        where TINDEXFILEENTRY : IIndexFileEntry
        where TSIGNAL : IIndexSignal<TINDEXFILEENTRY>

    {
        private int _size;
        private bool _initialized;
        
        private TimeSpan _interval;
	    private MuxSignal _muxed = new MuxSignal();

        #region Implementation of IMultiplexer<TINDEXFILEENTRY,TSIGNAL>

        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public uint Hz { get; set; }

        public void Mux(TSIGNAL signal)
        {
            if (!_initialized)
            {
                Initialize();
            }

            if (signal.Count() == 0)
                return;

            int i = 0;
            foreach (var entry in signal.TypedEntries)
            {
                if (entry.GrabberStamp < Begin)
                    continue;

                // i is not reset between entries, so entries must come in ascending GrabberStamp
                // order. A stamp earlier than the current slot runs i to the end, which drops that
                // entry and every later one.
                while (i < (_size - 1) && !(entry.GrabberStamp >= _muxed.Index[i] && entry.GrabberStamp < _muxed.Index[i+1]))
                {  
                    ++i;
                }

                // The last grid time only closes the slot before it, so entries at or after it are
                // dropped. Example: Begin 0 ms, End 100 ms and Hz 10 give times 0 and 100, and
                // only one usable slot, [0,100).
                if (i < (_size - 1))
                {
                    _muxed.Signal[i].Add(entry);
                }
            }
        }

        private void Initialize()
        {
            try
            {
                // Integer division: Hz 30 gives 33 ms. Hz 0 throws, and that is reported as the
                // generic failure below.
                _interval = new TimeSpan(0, 0, 0, 0, (int) (1000u / Hz));
                GenerateBaseSignal();
            }
            catch (Exception)
            {
                throw new Exception("Initialization of the Multiplexer failed.");
            }

            _initialized = true;
            _size = _muxed.Signal.Count;
        }

        private void GenerateBaseSignal()
        {
            for (DateTime date = Begin; date <= End; date += _interval)
            {
                _muxed.Index.Add(date);
                _muxed.Signal.Add(new List<TINDEXFILEENTRY>());
            }
        }

		public List<List<TINDEXFILEENTRY>> Signal()
		{
			return _muxed.Signal;
		}
        #endregion

        private class MuxSignal
		{
			public List<DateTime> Index = new List<DateTime>();
			public List<List<TINDEXFILEENTRY>> Signal = new List<List<TINDEXFILEENTRY>>();
		}
    }

}
