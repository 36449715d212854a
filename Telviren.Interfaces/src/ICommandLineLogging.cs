using System.Collections.Generic;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Logging I/F for commandline plugins
    /// </summary>
    public interface ICommandLineLogging
    {
        /// <summary>
        /// Informationstring for logging
        /// </summary>
        Dictionary<string, string> Logging { get; }
    }
}
