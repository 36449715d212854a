namespace Telviren.SDK.Data.Enumerations
{
    /// <summary>
    /// What a coordinate observer does with a coordinate that arrives while it is still handling
    /// the previous one.
    /// </summary>
    public enum CoordinateHandling
    {
        /// <summary>
        /// Skips it.
        /// </summary>
        Locking,
        /// <summary>
        /// Waits, and handles it in turn.
        /// </summary>
        Blocking,
        /// <summary>
        /// Handles it at once, without locking.
        /// </summary>
        None
    }
}
