using Telviren.SDK.Data.Entities;
using System.Collections.Generic;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface for Command Line Import Method 
    /// The user must implement following methods:
    /// - ConfigureCommandLine
    /// - Info
    /// </summary>
    public interface ICommandLineImportMethod : ICommandLineLogging
    {
        /// <summary>
        /// Cofigures the command line recording import method
        /// </summary>
        /// <param name="config">Configuration method</param>
        /// <returns>True if succeeded, false if not</returns>
        bool ConfigureCommandLine(Dictionary<string, string> config);        
        
        /// <summary>
        /// Information to the method as string
        /// </summary>
        /// <returns>Info to method</returns>
        string info();

        /// <summary>
        /// Name of the method
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The result of the method after execution
        /// </summary>
        /// <returns>Information as dictionary</returns>
        Dictionary<string, string> Result();
    }
}
