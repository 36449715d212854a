using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Analytics
{
    /// <summary>
    /// IAnalyticsMatchCollection interface.
    /// 
    /// Provides functionality to create a new match, inspect its state and write it to file.
    /// 
    /// The returned targets are (of course) able to be worked with via the IAnalyticsMatch interface
    /// </summary>
    public interface IAnalyticsMatchCollection
    {
        /// <summary>
        /// Creates a match for filling in; Add stores it in the collection.
        /// </summary>
        IAnalyticsMatch New();

        /// <summary>
        /// Stores a filled-in match so that it is included in Matches and in Write.
        /// </summary>
        void Add(IAnalyticsMatch match);

        /// <summary>
        /// All matches added so far.
        /// </summary>
        IEnumerable<IAnalyticsMatch> Matches { get; }

        /// <summary>
        /// Writes the collected matches out to file.
        /// </summary>
        void Write();
    }
}
