namespace Core.Utils.Types
{
    /// <summary>
    /// Command of a PELCO camera head, carried as a number.
    /// </summary>
    internal enum PELCOCommands
    {
    }
}
