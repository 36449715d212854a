namespace Telviren.SDK.Interfaces.Signals
{
    /// <summary>
    /// Finds marked positions (such as pauses) in a hardware clock, one after another, and tells
    /// whether positions in two clocks match.
    /// </summary>
    public interface IClockFilter
    {
        /// <summary>
        /// Starts a new search over the clock.
        /// </summary>
        void init(IHardwareClock c);

        /// <summary>
        /// Index of the next position found, or -1 when there is none.
        /// </summary>
        int next();

        /// <summary>
        /// True when position li of clock lc and position ri of clock rc look the same.
        /// </summary>
        bool equal(IHardwareClock lc, int li, IHardwareClock rc, int ri);
    }
}
