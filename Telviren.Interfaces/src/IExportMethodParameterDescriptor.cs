namespace Telviren.Interfaces
{
    /// <summary>
    /// Declares the type of an additional exportmethod parameter
    /// </summary>
    public enum ExportMethodParameterType
    {
        /// <summary>
        /// The parameter is a bool
        /// </summary>
        Bool,

        /// <summary>
        /// The parameter is a single file (all files will be offered to open in the GUI)
        /// </summary>
        File,

        /// <summary>
        /// The parameter ist a list of multiple files (all files will be offered to open in the GUI)
        /// </summary>
        Files,

        /// <summary>
        /// A timespan (for exporting with a timespan instead of etc)
        /// </summary>
        TimeSpan,

        /// <summary>
        /// A textstring
        /// </summary>
        Text
    }

    /// <summary>
    /// Manages underlying types for additional parameters of the exportmethod parameter
    /// </summary>
    public interface IExportMethodParameterDescriptor
    {
        /// <summary>
        /// Type of export method parameter
        /// </summary>
        ExportMethodParameterType Type { get; }

        /// <summary>
        /// Name of export method parameter
        /// </summary>
        string Name { get; }
    }
}
