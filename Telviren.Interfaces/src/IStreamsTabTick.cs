namespace Telviren.Interfaces
{
    /// <summary>
    /// ID and Type of ticks for the timeline
    /// </summary>
    public interface IStreamsTabTick
    {
        /// <summary>
        /// Indicates if the tick is an keyframe
        /// </summary>
        int ID { get; }

        /// <summary>
        /// indicates the type of keyframe; full or intra
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Frameindex of keyframe
        /// </summary>
        int Index { get; }
    }
}
