namespace Telviren.Interfaces
{
    /// <summary>
    /// Stream fragment between frames
    /// </summary>
    public interface IStreamFragment
    {
        /// <summary>
        /// Start tick as ID of fragment
        /// </summary>
        IStreamsTabTick In { get; }

        /// <summary>
        /// End tick as ID of fragment
        /// </summary>
        IStreamsTabTick Out { get; }
    }
}
