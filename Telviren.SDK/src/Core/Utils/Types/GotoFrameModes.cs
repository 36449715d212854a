namespace Core.Utils.Types
{
    /// <summary>
    /// How a goto-frame command names its frame.
    /// </summary>
    internal enum GotoFrameModes
    {
        /// <summary>
        /// The frame is named by its Guid instead of an index.
        /// </summary>
        GuidFrame = 0,
    }
}
