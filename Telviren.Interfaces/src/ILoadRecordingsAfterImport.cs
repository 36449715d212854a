using System;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Informs a listener if a import is completed. The listener is then able to import the recordings into the program
    /// </summary>
    public interface ILoadRecordingsAfterImport
    {
        /// <summary>
        /// Is called when the import is completed
        /// </summary>
        event EventHandler<ImportCompletedEventArgs> ImportCompleted;
    }
}
