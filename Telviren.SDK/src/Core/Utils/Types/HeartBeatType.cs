namespace Core.Utils.Types
{
    /// <summary>
    /// Kind of heart beat a peer sends, carried as a number.
    /// </summary>
    internal enum HeartBeatType
    {
    }
}
