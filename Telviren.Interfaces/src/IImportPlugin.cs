using System.Collections.Generic;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Interface for an Import Plugin
    /// </summary>
    public interface IImportPlugin
    {
        /// <summary>
        /// Returns a list of all import methods in a plugin
        /// </summary>
        /// <returns>List of import methods</returns>
        IEnumerable<IImportMethod> GetImportMethods();
    }
}
