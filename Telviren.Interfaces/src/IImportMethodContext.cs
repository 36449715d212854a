namespace Telviren.Interfaces
{
    /// <summary>
    /// Import method context to exchange data in import methods
    /// </summary>
    public interface IImportMethodContext
    {
        /// <summary>
        /// Reports the progress from the import method to the worker of the application
        /// </summary>
        /// <param name="percentageComplete">Percentage of completion</param>
        void ReportProgress(int percentageComplete);
    }
}
