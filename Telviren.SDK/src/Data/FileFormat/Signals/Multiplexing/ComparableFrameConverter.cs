/*
 * Sets each frame's Comparer, the key that frames are later ordered by, from a frame identifier.
 * The key comes either from averaging the frame's entries or from a value identified in the
 * entries of chosen devices. The match-based variants check every frame before assigning any key,
 * so a false result leaves all frames unchanged.
 */
using Telviren.SDK.Interfaces.Signals;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{

    public static class ComparableFrameConverter
    {
        /// <summary>
        /// The identifier's Average decides which entries count, and it may return null for an
        /// empty frame.
        /// </summary>
        public static void Convert(IComparableFrameIdentifier identifier, ICompareableFrame frame)
        {
            frame.Comparer = identifier.Average(frame.Entries);
        }
        public static void Convert(IComparableFrameIdentifier identifier, IEnumerable<ICompareableFrame> frames)
        {
            foreach (var i in frames)
            {
                Convert(identifier, i);
            }
        }

        /// <returns>
        ///  - false: zero or more
        ///  - true : one match found for device
        /// </returns>
        public static bool ConvertSingleMatch(IComparableFrameIdentifier identifier, IEnumerable<ICompareableFrame> frames, List<string> devices)
        {
            // Values are buffered and only assigned after every frame has passed, which keeps the
            // conversion all-or-nothing. For example, if the first frame yields one match and the
            // second yields two, the method returns false and the first frame keeps its old key.
            var buffer = new List<System.IComparable>();
            foreach (var i in frames)
            {
                var comparableMatches = i.Entries.Where(e => devices.Contains(e.Device)).Select(x => identifier.Identifier(x)).Where(y => y != null).ToList();

                if (comparableMatches.Count() != 1) // < 1 -> cannot convert
                {
                    return false;
                }

                buffer.Add(comparableMatches.First());
            }

            // Relies on frames enumerating in the same order both times. An empty sequence returns
            // true and changes nothing.
            for (var i = 0; i != frames.Count(); i++)
            {
                frames.ElementAt(i).Comparer = buffer[i];
            }

            return true;
        }
        public static bool ConvertFirstMatch(IComparableFrameIdentifier identifier, IEnumerable<ICompareableFrame> frames, List<string> devices)
        {
            var buffer = new List<System.IComparable>();
            foreach (var i in frames)
            {
                // Unlike the single-match variant, this one allows extra matches, and the first
                // match in entry order is used.
                var comparableMatches = i.Entries.Where(e => devices.Contains(e.Device)).Select(x => identifier.Identifier(x)).Where(y => y != null).ToList();

                if (comparableMatches.Any() == false)
                {
                    return false;
                }

                buffer.Add(comparableMatches.First());
            }

            for (var i = 0; i != frames.Count(); i++)
            {
                frames.ElementAt(i).Comparer = buffer[i];
            }

            return true;
        }
    }
}
