/*
 * Runs a delegate over every element of a sequence in parallel and blocks until all have finished.
 * Every overload copies the sequence to an array and runs a lone element on the calling thread.
 * Otherwise it processes batches of maxHandles elements, waiting on one ManualResetEvent per
 * element before starting the next batch. The result-returning forms use a dedicated pool, started
 * in the static constructor with four to eight threads; the Action forms use the .NET ThreadPool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MiscUtil.Threading;

namespace Telviren.SDK.GenericExtensionMethods
{
    public static class EachParallelExtension
    {
        private const int MAX_HANDLES = 8;

        private static CustomThreadPool _customThreadPool;

        static EachParallelExtension()
        {
            _customThreadPool = new CustomThreadPool("Decoding Thread Pool");
            _customThreadPool.SetMinMaxThreads(4, MAX_HANDLES);
            _customThreadPool.StartMinThreads();
        }

        public static IEnumerable<TResult> EachParallelExt<T, TResult>(this IEnumerable<T> list, Func<T, TResult> action)
        {
            return EachParallelExt(list, action, MAX_HANDLES);
        }

        /// <summary>
        ///     Execute an expression in parallel on an IEnumerable.
        /// </summary>
        /// <typeparam name="T">Input type</typeparam>
        /// <param name="list">IEnumerable</param>
        /// <param name="action">Expression to perform</param>
        public static IEnumerable<TResult> EachParallelExt<T, TResult>(this IEnumerable<T> list,
            Func<T, TResult> action,
            int maxHandles)
        {
            object resultLock   = new object();
            var    result       = new List<TResult>();
            // Materialising once keeps the repeated Count, Skip and Take calls from enumerating
            // the source again.
            list = list.ToArray();
            var    count        = list.Count();
    
            if (count == 0)
            {
                return result;
            }

            if (count == 1)
            {
                result.Add(action(list.First()));
            }
            else
            {
                // The batch count is (count - 1) / maxHandles + 1, so 20 elements with maxHandles
                // 8 run as batches of 8, 8 and 4.
                for (int i = 0; i <= (list.Count() - 1)/maxHandles; i++)
                {
                    var           take        = list.Skip(i*maxHandles).Take(maxHandles);
                    var           resetEvents = new ManualResetEvent[take.Count()];
                    int           c           = 0;

                    foreach (var item in take)
                    {
                        resetEvents[c] = new ManualResetEvent(false);
                        // The index and element travel as work-item arguments rather than through
                        // the closure, because c keeps changing while the loop queues more work.
                        _customThreadPool.AddWorkItem(new Action<int, object>((methodIndex, data) =>
                        {
                            try
                            {
                                var actionResult = action((T)data);
                                lock (resultLock)
                                {
                                    // Results are appended in completion order under the lock, so
                                    // the returned list need not follow input order.
                                    result.Add(actionResult);
                                }
                            }
                            finally
                            {
                                // Setting the event in finally lets the batch wait end even when
                                // the action throws; that element then adds no result.
                                resetEvents[methodIndex].Set();
                            }
                        }), c, item);
                        c++;
                    }
                    // Each batch waits for its slowest element before the next batch is queued.
                    WaitHandle.WaitAll(resetEvents);
                }
            }
            return result;
        }

        /// <summary>
        ///     Execute an expression in parallel on an IEnumerable.
        /// </summary>
        /// <typeparam name="T">Input type</typeparam>
        /// <param name="list">IEnumerable</param>
        /// <param name="action">Expression to perform</param>
        public static void EachParallelExt<T>(this IEnumerable<T> list, Action<T> action)
        {
            EachParallelExt(list, action, MAX_HANDLES);
        }

        /// <summary>
        ///     Execute an expression in parallel on an IEnumerable.
        /// </summary>
        /// <typeparam name="T">Input type</typeparam>
        /// <param name="list">IEnumerable</param>
        /// <param name="action">Expression to perform</param>
        public static void EachParallelExt<T>(this IEnumerable<T> list, Action<T> action, int maxHandles)
        {
            list = list.ToArray();
            var count = list.Count();

            if (count == 0)
            {
                return;
            }

            if (count == 1)
            {
                action(list.First());
            }
            else
            {
                for (int i = 0; i <= (list.Count() - 1)/maxHandles; i++)
                {
                    var           take        = list.Skip(i*maxHandles).Take(maxHandles);
                    var           resetEvents = new ManualResetEvent[take.Count()];
                    int           c           = 0;

                    foreach (var item in take)
                    {
                        resetEvents[c] = new ManualResetEvent(false);
                        ThreadPool.QueueUserWorkItem((data) =>
                        {
                            // The index and element come from the state array for the same reason
                            // as above: c changes after queueing.
                            int index = (int)((object[])data)[0];
                            action((T)((object[])data)[1]);
                            resetEvents[index].Set();
                        }, new object[] { c, item });
                        c++;
                    }
                    WaitHandle.WaitAll(resetEvents);
                }
            }
        }
    }
}
