namespace Telviren.Interfaces
{
    /// <summary>
    /// Video import with settings. Possible to Test.
    /// </summary>
    public interface IVideoImporterWithSettings : IVideoImporter
    {
        /// <summary>
        /// Shows an additional settings user interface
        /// </summary>
        /// <returns>True if success</returns>
        bool ShowSettingsGUI();
    }
}
