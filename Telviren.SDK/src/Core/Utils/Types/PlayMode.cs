namespace Core.Utils.Types
{
    /// <summary>
    /// State a player command sets.
    /// </summary>
    internal enum PlayMode
    {
        Stop = 0,
    }
}
