using System;

namespace Telviren.SDK.Interfaces.Signals
{
    /// <summary>
    /// Providing comparables frames
    /// </summary>
    public interface IComparableFrameProvider
    {
        /// <summary>
        /// Creates a frame grouped under the given key.
        /// </summary>
        ICompareableFrame NewComparableFrame(IComparable cmp);
    }
}
