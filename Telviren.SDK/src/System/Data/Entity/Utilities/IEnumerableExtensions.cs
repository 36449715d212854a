namespace System.Data.Entity.Utilities
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// The debugger steps over these methods instead of into them.
    /// </summary>
    [DebuggerStepThrough]
    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Appends 1, 2, … until the name is absent, using case-sensitive ordinal comparison. For
        /// example {"a","a1"} with "a" gives "a2". The sequence is re-enumerated on every attempt.
        /// </summary>
        public static string Uniquify(this IEnumerable<string> inputStrings, string targetString)
        {
            var uniqueString = targetString;
            var serial = 0;

            while (inputStrings.Any(n => string.Equals(n, uniqueString, StringComparison.Ordinal)))
            {
                uniqueString = targetString + ++serial;
            }

            return uniqueString;
        }

        /// <summary>
        /// The index starts at 0 and counts every element.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> ts, Action<T, int> action)
        {
            var index = 0;
            foreach (var t in ts)
            {
                action(t, index++);
            }
        }

        public static void Each<T>(this IEnumerable<T> ts, Action<T> action)
        {
            foreach (var t in ts)
            {
                action(t);
            }
        }

        /// <summary>
        /// Each result of the function is discarded.
        /// </summary>
        public static void Each<T, S>(this IEnumerable<T> ts, Func<T, S> action)
        {
            foreach (var t in ts)
            {
                action(t);
            }
        }

        public static string Join<T>(this IEnumerable<T> ts, Func<T, string> selector = null, string separator = ", ")
        {
            selector = selector ?? (t => t.ToString());
            // Null elements are dropped before the selector runs, so the default ToString never
            // sees null.
            return string.Join(separator, ts.Where(t => !ReferenceEquals(t, null)).Select(selector));
        }

        /// <summary>
        ///     Returns a new enumerable collection that contains the supplied value followed by the elements of the given collection
        /// </summary>
        /// <typeparam name="TSource"> The type of the elements of source. </typeparam>
        /// <param name="source"> A sequence of values. </param>
        /// <param name="value"> A value to prepend to the collection. </param>
        /// <returns> A collection that contains the supplied value followed by the elements of the original collection. </returns>
        public static IEnumerable<TSource> Prepend<TSource>(this IEnumerable<TSource> source, TSource value)
        {
            // Lazy: source is read only as the result is iterated, and again on each iteration.
            yield return value;

            foreach (var item in source)
            {
                yield return item;
            }
        }

        /// <summary>
        ///     Returns a new enumerable collection that contains the elements from the given collection  followed by the supplied value.
        /// </summary>
        /// <typeparam name="TSource"> The type of the elements of source. </typeparam>
        /// <param name="source"> A sequence of values. </param>
        /// <param name="value"> A value to append to the collection. </param>
        /// <returns> A collection that contains the elements from the given collection followed by the supplied value. </returns>
        public static IEnumerable<TSource> Append<TSource>(this IEnumerable<TSource> source, TSource value)
        {
            // Lazy like Prepend. The value comes only after source is exhausted.
            foreach (var item in source)
            {
                yield return item;
            }

            yield return value;
        }
    }
}
