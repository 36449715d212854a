/*
 * Identifies entries by their grabber stamp moved by a fixed number of milliseconds. Compare works
 * in ticks, as the unshifted view does.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{
    public class ShiftedGrabberStampView : IComparableFrameIdentifier
    {
        /// <summary>
        /// A shift of 250 turns a stamp of 12:00:00.000 into 12:00:00.250. Negative values move the
        /// stamp earlier.
        /// </summary>
        public ShiftedGrabberStampView(double shiftMili)
        {
            _leftHandSideShift = shiftMili;
        }
        private double _leftHandSideShift;

        public IComparable Identifier(IIndexFileEntry entry)
        {
            return entry.GrabberStamp.AddMilliseconds(_leftHandSideShift);
        }
        public double Compare(IComparable lhs, IComparable rhs)
        {
            DateTime l = (DateTime)lhs;
            return l.Ticks - ((DateTime)rhs).Ticks;
        }

        public IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries)
        {
            // Average uses the unshifted stamps of the first five entries and returns null for an
            // empty set.
            if (entries.Any() == false)
                return null;
            var avg = entries.Take(5).Select(x => x.GrabberStamp.Ticks).Average();
            return new DateTime((long)avg);
        }

    }

}
