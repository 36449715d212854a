using System.Collections.Generic;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface for a export plugin
    /// </summary>
    public interface IExportPlugin
    {
        /// <summary>
        /// Returns a list with all export methods in a plugin
        /// </summary>
        /// <returns>List of all export methods</returns>
        List<IExportMethod> GetExportMethods();
    }
}
