using System.Collections.Generic;

namespace Telviren.Interfaces.Scripts
{
    /// <summary>
    /// Script manager interface
    /// </summary>
    public interface IScriptManager
    {
        /// <summary>
        /// Scripts in manager
        /// </summary>
        IEnumerable<IScript> Scripts { get; }
    }
}
