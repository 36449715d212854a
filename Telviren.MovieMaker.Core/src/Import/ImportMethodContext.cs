using System.ComponentModel;
using Telviren.Interfaces;

namespace Telviren.MovieMaker.Core.Import
{
    /// <summary>
    /// The context that MovieMaker hands to an import method's Run: the method reports its progress
    /// through it, and the host's worker listens to ProgressChanged.
    /// </summary>
    public class ImportMethodContext : IImportMethodContext
    {
        public event ProgressChangedEventHandler ProgressChanged;

        public void ReportProgress(int percentageComplete)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percentageComplete, null));
        }
    }
}
