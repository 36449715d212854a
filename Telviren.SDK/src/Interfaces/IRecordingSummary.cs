using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Figures of a whole recording.
    /// </summary>
    public interface IRecordingSummary
    {
        string Name { get; }

        int NFrames { get; }

        int NStreams { get; }

        DateTime StartTime { get; }

        DateTime EndTime { get; }

        /// <summary>
        /// Length of the path in kilometres.
        /// </summary>
        double DistanceCovered { get; }
    }
}
