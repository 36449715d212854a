namespace Telviren.Interfaces
{
    /// <summary>
    /// Keys for the string dictionaries exchanged by command line import methods. They are static
    /// readonly rather than const, so other assemblies read the value at run time instead of
    /// compiling it in.
    /// </summary>
    public class ICommandLineImportMethodConstants
    {
        /// <summary>
        /// PARENT_DIRECTORY
        /// </summary>
        public static readonly string PARENT_DIRECTORY = "PARENT_DIRECTORY";
        /// <summary>
        /// RECORDING_NAME
        /// </summary>
        public static readonly string RECORDING_NAME = "RECORDING_NAME";
        /// <summary>
        /// STATUS
        /// </summary>
        public static readonly string STATUS = "STATUS";
        /// <summary>
        /// ERROR_MSG
        /// </summary>
        public static readonly string ERROR_MSG = "ERROR_MSG";
        /// <summary>
        /// IMGS_PROCESSED
        /// </summary>
        public static readonly string IMGS_PROCESSED = "IMGS_PROCESSED";
        /// <summary>
        /// EXCEPTION
        /// </summary>
        public static readonly string EXCEPTION = "EXCEPTION";
    }
}
