/*
 * Throttles a callback so it runs at most once per minimum delay and drops calls that arrive too
 * soon. The generic subclasses bind callbacks of one to three arguments, and each routes its call
 * through TryUpdateInternal. That method takes the shared lock without blocking, checks and stamps
 * the time, releases the lock, and only then runs the callback.
 */
using System;
using System.Threading;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public class PeriodicUpdater
    {
        protected TimeSpan _minimumDelay;
        /// <summary>
        /// This starts as the default DateTime, so the first call passes the delay check for any
        /// ordinary delay.
        /// </summary>
        protected DateTime _lastUpdate;

        public TimeSpan TimeSinceLastUpdate
        {
            get { return DateTime.Now - _lastUpdate; }
        }

        protected PeriodicUpdater(TimeSpan minimumDelay)
        {
            _minimumDelay = minimumDelay;
        }

        protected object _lock = new object();

        protected bool TryUpdateInternal(Action updateMethod)
        {
            bool update = false;
            // TryEnter does not wait: if another thread is inside the check, this call is dropped
            // and returns false.
            if (Monitor.TryEnter(_lock))
            {
                try
                {
                    DateTime time = DateTime.Now;
                    // The test is strictly greater, so with a zero delay two calls within the same
                    // clock tick still run only once.
                    if (time - _lastUpdate > _minimumDelay)
                    {
                        update = true;
                        // The time is stamped before the callback runs, so the interval is
                        // measured from the start of an update, and calls arriving during the
                        // callback are skipped.
                        _lastUpdate = time;
                    }
                }
                finally
                {
                    Monitor.Exit(_lock);
                }
                // The callback runs outside the lock, so a slow update does not hold the lock. An
                // exception from the callback reaches the caller with the timestamp already
                // advanced.
                if (update)
                {
                    updateMethod();
                }
            }
            return update;
        }
    }

    public class PeriodicUpdater<T> : PeriodicUpdater
    {
        private Action<T> _updateMethod;

        public PeriodicUpdater(Action<T> updateMethod, TimeSpan minimumDelay)
            : base(minimumDelay)
        {
            _updateMethod = updateMethod;
        }

        public void TryUpdate(T argument)
        {
            // The argument is captured in the closure. A throttled call is simply discarded, and
            // the caller cannot tell because nothing is returned.
            TryUpdateInternal(() => _updateMethod(argument));
        }
    }

    public class PeriodicUpdater<T1, T2> : PeriodicUpdater
    {
        private Action<T1, T2> _updateMethod;

        public PeriodicUpdater(Action<T1, T2> updateMethod, TimeSpan minimumDelay)
            : base(minimumDelay)
        {
            _updateMethod = updateMethod;
        }

        public void TryUpdate(T1 arg1, T2 arg2)
        {
            TryUpdateInternal(() => _updateMethod(arg1, arg2));
        }
    }

    public class PeriodicUpdater<T1, T2, T3> : PeriodicUpdater
    {
        private Action<T1, T2, T3> _updateMethod;

        public PeriodicUpdater(Action<T1, T2, T3> updateMethod, TimeSpan minimumDelay)
            : base(minimumDelay)
        {
            _updateMethod = updateMethod;
        }

        public void TryUpdate(T1 arg1, T2 arg2, T3 arg3)
        {
            TryUpdateInternal(() => _updateMethod(arg1, arg2, arg3));
        }
    }
}
