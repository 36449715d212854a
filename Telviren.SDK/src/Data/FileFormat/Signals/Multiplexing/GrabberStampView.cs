/*
 * Identifies entries by their grabber stamp time. Compare returns tick differences, and Average
 * takes the mean of the first five entries.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{
    public class GrabberStampView : IComparableFrameIdentifier
    {
        public IComparable Identifier(IIndexFileEntry entry)
        {
            return entry.GrabberStamp;
        }

        public double Compare(IComparable lhs, IComparable rhs)
        {
            DateTime l = (DateTime)lhs;
            // The result is in 100-nanosecond ticks, so two stamps one millisecond apart give
            // 10000.
            return l.Ticks - ((DateTime)rhs).Ticks;
        }

        public IComparable Average(IEnumerable<IIndexFileEntry> entries)
        {
            if (entries.Any() == false)
                return null;

            // Only the first five entries count. Their mean tick count is truncated back into a
            // DateTime.
            var avg = entries.Take(5).Select(x => x.GrabberStamp.Ticks).Average();
            return new DateTime((long)avg);
        }

    }

}
