namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Reads the index of a recording.
    /// </summary>
    public interface IIndexFileReader
    {
        /// <summary>
        /// Reads the entries of every device, one signal per device.
        /// </summary>
        IIndexSignalCollection ReadEntries();
    }

    /// <summary>
    /// Reads the index of a recording whose entries are of type T.
    /// </summary>
    public interface IIndexFileReader<T> : IIndexFileReader
    {
        IIndexSignalCollection<T> ReadEntries<TIndexEntry>() where TIndexEntry : T;
    }
}
