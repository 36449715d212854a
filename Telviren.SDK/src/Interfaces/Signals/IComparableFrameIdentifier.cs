/*
 * Maps index entries to comparable keys, averages keys over a group of entries, and compares two
 * keys into a double.
 */
using System;

namespace Telviren.SDK.Interfaces.Signals
{
    public interface IComparableFrameIdentifier
    {    
        IComparable Identifier(IIndexFileEntry entry);
        IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries);
        double Compare(IComparable lhs, IComparable rhs);        
    }
}
