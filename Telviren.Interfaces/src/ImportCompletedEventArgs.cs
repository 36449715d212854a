using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Data.Entities;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Event arguments for the import complete event
    /// </summary>
    public class ImportCompletedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Creates a new instance of this event arguments
        /// </summary>
        /// <param name="recordings">Recordings of the imported recording </param>
        public ImportCompletedEventArgs(List<DirectoryInfo> recordings)
        {
            // The list is stored by reference and not checked, so null or an empty list is passed
            // on to handlers as given.
            this.Recordings = recordings;
        }

        /// <summary>
        /// Contains all recordings from the imported recording
        /// </summary>
        public List<DirectoryInfo> Recordings { get; private set; }
    }
}
