// Stand-in for MiscUtil's CustomThreadPool: a named pool of background threads, between a
// minimum and a maximum in number, running queued delegates in order of arrival.
using System;
using System.Collections.Generic;
using System.Threading;

namespace MiscUtil.Threading
{
    public class CustomThreadPool
    {
        private readonly string _name;
        private readonly Queue<KeyValuePair<Delegate, object[]>> _queue = new Queue<KeyValuePair<Delegate, object[]>>();
        private readonly object _lock = new object();
        private int _minThreads = 1;
        private int _maxThreads = 1;
        private int _threads;
        private int _idle;

        public CustomThreadPool(string name)
        {
            _name = name;
        }

        public void SetMinMaxThreads(int min, int max)
        {
            if (min < 0 || max < 1 || min > max)
                throw new ArgumentOutOfRangeException(nameof(min), "Need 0 <= min <= max and max >= 1");
            lock (_lock)
            {
                _minThreads = min;
                _maxThreads = max;
            }
        }

        public void StartMinThreads()
        {
            lock (_lock)
            {
                while (_threads < _minThreads)
                    StartThread();
            }
        }

        /// <summary>
        /// Queues callback to run with the given arguments on a pool thread; a new thread starts
        /// when none is idle and the maximum is not reached.
        /// </summary>
        public void AddWorkItem(Delegate callback, params object[] state)
        {
            lock (_lock)
            {
                _queue.Enqueue(new KeyValuePair<Delegate, object[]>(callback, state));
                if (_idle == 0 && _threads < _maxThreads)
                    StartThread();
                Monitor.Pulse(_lock);
            }
        }

        private void StartThread()
        {
            _threads++;
            new Thread(Work) { Name = _name + " " + _threads, IsBackground = true }.Start();
        }

        private void Work()
        {
            while (true)
            {
                KeyValuePair<Delegate, object[]> item;
                lock (_lock)
                {
                    _idle++;
                    while (_queue.Count == 0)
                        Monitor.Wait(_lock);
                    _idle--;
                    item = _queue.Dequeue();
                }
                try
                {
                    item.Key.DynamicInvoke(item.Value);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
    }
}
