namespace Telviren.Interfaces
{
    /// <summary>
    /// Import method context to exchange data in import methods
    /// </summary>
    public interface IImportMethod
    {
        /// <summary>
        /// Name of the importer
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Show the ui for setting up the importer
        /// </summary>
        /// <returns>True if ok was pressed and false elsewhere</returns>
        bool ShowInitialGUI();

        /// <summary>
        /// function for implementing the import mehtods
        /// this method will be called in the own thread by running the RunImportMethod method
        /// </summary>
        /// <param name="context"></param>
        void Run(IImportMethodContext context);
    }
}
