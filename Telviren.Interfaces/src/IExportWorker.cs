namespace Telviren.Interfaces
{
    /// <summary>
    /// Export context interface of a method with all
    /// information for the export
    /// </summary>
    public interface IExportWorker
    {
        /// <summary>
        /// Index of the recording which is exported by this worker
        /// </summary>
        int RecordingIndex { get; set; }
    }
}
